// Stand-in for the host client's framework (hs_client_framework): its list control and channel control,
// plainly in WPF.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace hs_client_framework
{
    public class CListeDataItem
    {
        public String myText1 = null;
        public String myText2 = null;
        public String myIcon = null;
    }

    public class CQuadListe
    {
        ScrollViewer myScroll = new ScrollViewer();
        StackPanel myRows = new StackPanel();

        public CQuadListe()
        {
            // the panel scrolls by rows, so the offset is the index of the first row shown
            myScroll.CanContentScroll = true;
            myScroll.Content = myRows;
        }

        // _fullHeight is false when the plug-in also shows the channel control: the list leaves room for it.
        public void show(Canvas _display, bool _arg1, Object _arg2, bool _fullHeight, bool _arg3)
        {
            double top = _fullHeight ? 0 : CQuadSubControl.cHeight;
            CTextData.place(myScroll, _display, 0, top, _display.Width, _display.Height - top);
        }

        // _actionClick: the host's row action button is left out here.
        public void setDataList(List<CListeDataItem> _items, int _firstLine, Action<int, int> _lineClick, Action<int, int> _actionClick, bool _arg)
        {
            myRows.Children.Clear();
            for (int i = 0; i < _items.Count; i++)
            {
                int index = i;
                Button row = new Button();
                row.Content = new TextBlock() { Text = _items[i].myText1 + "   " + _items[i].myText2 };
                row.HorizontalContentAlignment = HorizontalAlignment.Left;
                row.Click += delegate { _lineClick(_topLine, index); };
                myRows.Children.Add(row);
            }
            if (_firstLine >= 0) myScroll.ScrollToVerticalOffset(_firstLine);
        }

        public int _topLine
        {
            get { return (int)myScroll.VerticalOffset; }
        }

        public void clear(Canvas _display)
        {
            _display.Children.Remove(myScroll);
        }
    }

    // The channel control: a left and a right button with a text between them, across the top of the display.
    public class CQuadSubControl : Canvas
    {
        internal const double cHeight = 50;
        Button myLeft = new Button() { Content = "<" };
        Button myRight = new Button() { Content = ">" };
        TextBlock myText = new TextBlock() { TextAlignment = TextAlignment.Center };

        public void run(Action _left, Action _right)
        {
            Width = ((Canvas)Parent).Width;
            Height = cHeight;
            CTextData.place(myLeft, this, 0, 0, cHeight, cHeight);
            CTextData.place(myText, this, cHeight, cHeight / 3, Width - 2 * cHeight, cHeight / 2);
            CTextData.place(myRight, this, Width - cHeight, 0, cHeight, cHeight);
            myLeft.Click += delegate { _left(); };
            myRight.Click += delegate { _right(); };
        }

        public bool _leftActive
        {
            set { myLeft.IsEnabled = value; }
        }

        public bool _rightActive
        {
            set { myRight.IsEnabled = value; }
        }

        public String _text
        {
            set { myText.Text = value; }
        }

        public void clear()
        {
            ((Panel)Parent).Children.Remove(this);
        }
    }
}
