// Stand-in for the host client's framework (hs_client_framework): the design's buttons, texts and icons,
// plainly in WPF.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;

namespace hs_client_framework
{
    // A design element's position and size, read from that element's attributes only.
    public class CTextData
    {
        public double myX, myY, myWidth, myHeight;

        public CTextData(XmlReader _xml)
        {
            myX = XmlConvert.ToDouble(_xml.GetAttribute("x"));
            myY = XmlConvert.ToDouble(_xml.GetAttribute("y"));
            myWidth = XmlConvert.ToDouble(_xml.GetAttribute("width"));
            myHeight = XmlConvert.ToDouble(_xml.GetAttribute("height"));
        }

        internal void place(FrameworkElement _element, Canvas _parent)
        {
            place(_element, _parent, myX, myY, myWidth, myHeight);
        }

        internal static void place(FrameworkElement _element, Canvas _parent, double _x, double _y, double _width, double _height)
        {
            Canvas.SetLeft(_element, _x);
            Canvas.SetTop(_element, _y);
            _element.Width = _width;
            _element.Height = _height;
            _parent.Children.Add(_element);
        }
    }

    // A button's design element: position, size and caption.
    public class CButtonData : CTextData
    {
        public String myText = null;

        public CButtonData(XmlReader _xml) : base(_xml)
        {
            myText = _xml.GetAttribute("text");
        }
    }

    public class CButton : Button
    {
        public static CButton create(CButtonData _data, Canvas _parent, Action _click)
        {
            CButton arg = new CButton() { Content = _data.myText };
            arg.Click += delegate { _click(); };
            _data.place(arg, _parent);
            return arg;
        }

        public bool _active
        {
            set { IsEnabled = value; }
        }
    }

    public class CText : TextBlock
    {
        public static CText create(CTextData _data, Canvas _parent)
        {
            CText arg = new CText();
            _data.place(arg, _parent);
            return arg;
        }

        public String _text
        {
            set { Text = value; }
        }

        // Shows the text wrapped; _done (if given) gets the part of the text shown: here all of it.
        public void setMultilineText(String _value, Action<String> _done)
        {
            TextWrapping = TextWrapping.Wrap;
            Text = _value;
            if (_done != null) _done(_value);
        }
    }

    // The host draws vector art; here a blank placeholder of that size.
    public class CIconVector : Canvas
    {
        public static CIconVector create(String _icon, int _width, int _height, Canvas _parent)
        {
            CIconVector arg = new CIconVector() { Background = Brushes.LightGray };
            CTextData.place(arg, _parent, 0, 0, _width, _height);
            return arg;
        }
    }
}
