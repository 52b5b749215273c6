/*
 * Shows one or more message archives as a scrollable list of entries, one archive per channel.
 * Design XML can configure a detail popup, and project XML lists the archives and sets the reload
 * interval in seconds. run loads every archive and starts a one-shot timer that reloads them all
 * and then restarts itself. Each finished load goes back through CMsgArchiv.onDataChanged, which
 * refreshes the list if that archive is the current channel. Clicking an entry opens CPopupDetail,
 * which splits the title into pages by measuring it piece by piece in its body text fields. The
 * calls must come in this order: onDesignData and onProjectData, then run, then show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml;
using System.IO;
using System.Windows;
using System.Windows.Media;
using hs_client_framework;
using System.Timers;
using System.Windows.Threading;

namespace hs_client_quad_meldungsarchive
{
    public class CQuadMsgArchReader : IQuadContent
    {
        public CQuadMsgArchReader()
        {
            archivList = new List<CMsgArchiv>();
        }
        /// <summary>
        /// Stays null unless the design data has a popup_detail element; every click handler checks
        /// it first and does nothing without it.
        /// </summary>
        CPopupDetail popupDetail = null;
        Canvas display = null;
        public void init(int _id, String _titel)
        {
            myId = _id;
            myTitel = _titel;
        }
        List<CMsgArchiv> archivList = null;
        /// <summary>
        /// Index into archivList of the channel currently shown.
        /// </summary>
        int myAktChannelPos = 0;
        String myTitel = null;
        int myId = 0;
        public void onDesignData(byte[] _data)
        {
            // Only direct content of the root element is scanned, and only popup_detail is used;
            // if it appears more than once, the last one wins.
            XmlReader xml = XmlReader.Create(new MemoryStream(_data));
            xml.MoveToContent();
            if (!xml.IsEmptyElement)
            {
                String elementName = xml.Name;
                while (xml.Read())
                {
                    if (xml.NodeType == XmlNodeType.EndElement && xml.Name == elementName) break;

                    if (xml.NodeType == XmlNodeType.Element)
                        switch (xml.Name)
                        {
                            case ("popup_detail"):
                                popupDetail = new CPopupDetail();
                                popupDetail.onDesignData(xml);
                                break;
                        }
                }
            }
        }
        /// <summary>
        /// Each msgarchiv element becomes one archive, in document order, and that order is the
        /// left-to-right channel order. An archive element's reload attribute replaces the default
        /// interval; a value that doesn't parse, or is zero or negative, leaves it unchanged.
        /// </summary>
        public void onProjectData(byte[] _data)
        {
            XmlReader xml = XmlReader.Create(new MemoryStream(_data));
            xml.MoveToContent();
            if (!xml.IsEmptyElement)
            {
                String elementName = xml.Name;
                while (xml.Read())
                {
                    if (xml.NodeType == XmlNodeType.EndElement && xml.Name == elementName) break;
                    
                    if (xml.NodeType == XmlNodeType.Element)
                        switch (xml.Name)
                        {
                            case ("msgarchiv"):
                                {
                                    CMsgArchiv archiv = new CMsgArchiv(this);
                                    archiv.onProjectData(xml);
                                    archivList.Add(archiv);
                                }
                                break;
                            case ("archive"):
                                {
                                    int reload;
                                    if (Int32.TryParse(xml.GetAttribute("reload"), out reload) && reload > 0) myReloadTime = reload;
                                }
                                break;
                        }
                }
            }
        }
        public void onUserDefData(byte[] _data)
        {
        }

        /// <summary>
        /// Builds the popup, starts a first load for every archive, and starts the reload timer.
        /// myReloadTime is read here, so project data must be applied before this call: the default
        /// of 100 seconds gives a 100000 ms interval.
        /// </summary>
        public void run(Canvas _display)
        {
            display = _display;
            if (popupDetail != null) popupDetail.run();
            foreach (CMsgArchiv archiv in archivList) archiv.checkReload();


            reloadTimer = new Timer(myReloadTime * 1000);
            // With AutoReset off, the timer fires once and onTimerElapsed restarts it. Passes
            // therefore never overlap, and the next interval only begins after the current pass is
            // done.
            reloadTimer.AutoReset = false;
            reloadTimer.Elapsed += new ElapsedEventHandler(onTimerElapsed);
            reloadTimer.Start();
        }

        Timer reloadTimer = null;
        /// <summary>
        /// Runs on a System.Timers thread pool thread. The restart sits in finally so that one
        /// failing archive can't stop later reloads.
        /// </summary>
        void onTimerElapsed(Object source, ElapsedEventArgs e)
        {
            try
            {
                foreach (CMsgArchiv archiv in archivList)
                {
                    archiv.checkReload();
                }
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
            finally
            {
                reloadTimer.Start();
            }
        }
        CQuadListe listeFull = null;

        int myReloadTime = 100;// fetch every 100 seconds
        CQuadSubControl channelControl = null;
        
        /// <summary>
        /// Reloads all archives, then builds the list for channel _pos. A _pos at or beyond the
        /// archive count keeps the previous channel. Reload errors are logged on their own so that
        /// the list is still built.
        /// </summary>
        public void show(int _pos)
        {
            try
            {
                try
                {
                    foreach (CMsgArchiv archiv in archivList) archiv.checkReload();
                }
                catch (Exception exc)
                {
                    CLog.logError(exc.ToString());
                }

                listeFull = new CQuadListe();
                if (_pos < archivList.Count) myAktChannelPos = _pos;
                // The left/right channel control exists only when there is more than one archive;
                // with a single archive the list is shown with a different fourth argument and no
                // control.
                if (archivList.Count > 1)
                {
                    channelControl = new CQuadSubControl();
                    display.Children.Add(channelControl);
                    channelControl.run(onLeftClick, onRightClick);

                    listeFull.show(display, true, null, false,true);
                }
                else 
                {
                    listeFull.show(display, true, null, true,true);
                }

                // Each archive's saved scroll position is reset, so every show starts at the top
                // of every channel.
                foreach (CMsgArchiv archiv in archivList) archiv.myTopPos = 0;
                refreshList();
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        /// <summary>
        /// Removes only the on-screen list and channel control. The archives, popup and reload
        /// timer stay alive, and show can rebuild the view later.
        /// </summary>
        public void clear()
        {
            try
            {
                if (listeFull != null)
                {
                    listeFull.clear(display);
                    listeFull = null;
                }
                if (channelControl != null)
                {
                    channelControl.clear();
                    channelControl = null;
                }
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }


        /// <summary>
        /// Type 1 is sent by CMsgArchiv after a load, with its myId as _key. The list is replaced
        /// only while it is displayed and the loaded archive is the current channel; other loads
        /// are kept and appear when their channel is selected. Here the top position is -1 and not
        /// the archive's saved myTopPos.
        /// </summary>
        public void onDataChanged(int _type, int _key)
        {
            try
            {
                if (_type == 1)
                {
                    if (listeFull != null)
                    {
                        if (archivList[myAktChannelPos].myId == _key)
                        {
                            listeFull.setDataList(archivList[myAktChannelPos].getTitleList(), -1, onLineClickCallback, onActionClickCallback, false);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        /// <summary>
        /// _clickLine is used directly as the item index in the current archive. Indexes that are
        /// out of range give null, and nothing opens. The popup header is the date text and the
        /// body is the message title.
        /// </summary>
        public void onLineClickCallback(int _topLine, int _clickLine)
        {
            try
            {
                if (popupDetail != null)
                {
                    CMsgItem item = archivList[myAktChannelPos].getItemByPos(_clickLine);
                    if (item != null)
                    {
                        popupDetail.onStart(display, item.myPubDate.ToString(), item.myTitle);

                    }
                }
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }

        }
        public void onSetConfigState(bool _state)
        {
        }
        public void onActionClickCallback(int _topLine, int _clickLine)
        {
            try
            {
                if (popupDetail != null)
                {
                    CMsgItem item = archivList[myAktChannelPos].getItemByPos(_clickLine);
                    if (item != null)
                    {
                        popupDetail.onStart(display, item.myPubDate.ToString(), item.myTitle);
                    }
                }
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        /// <summary>
        /// Stores the current channel's scroll line before switching, so that coming back restores
        /// it. At index 0 the index stays put and the same channel is only refreshed.
        /// </summary>
        public void onLeftClick()
        {
            try
            {
                archivList[myAktChannelPos].myTopPos = listeFull._topLine;
                if (myAktChannelPos > 0) myAktChannelPos--;
                refreshList();
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        /// <summary>
        /// Stops at the last channel: with 3 archives at index 2, the index stays 2.
        /// </summary>
        public void onRightClick()
        {
            try
            {
                archivList[myAktChannelPos].myTopPos = listeFull._topLine;
                if (myAktChannelPos < archivList.Count - 1) myAktChannelPos++;
                refreshList();
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        /// <summary>
        /// Pushes the current archive's titles and saved top line into the list, then sets the
        /// arrows. For example, at index 0 of 3 the left arrow is inactive, the right one active,
        /// and the caption is the first archive's title.
        /// </summary>
        void refreshList()
        {
            try
            {
                if (archivList.Count > myAktChannelPos)
                {
                    listeFull.setDataList(archivList[myAktChannelPos].getTitleList(), archivList[myAktChannelPos].myTopPos, onLineClickCallback, null, false);
                    if (channelControl != null)
                    {
                        channelControl._leftActive = myAktChannelPos > 0;
                        channelControl._rightActive = myAktChannelPos < archivList.Count - 1;
                        channelControl._text = archivList[myAktChannelPos].myTitel;
                    }
                }
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }

        #region IQuadContent Member

        public int _id
        {
            get { return myId; }
            set { myId = value; }
        }

        public string _title
        {
            get { return myTitel; }
            set { myTitel = value; }
        }

        #endregion

        #region IQuadContent Member


        public void onBroadcast(string _msg, string _value)
        {

        }

        /// <summary>
        /// Closes the detail popup if it is open; the list itself is left alone.
        /// </summary>
        public void onAbortAction()
        {
            if (popupDetail != null)
            {
                popupDetail.abort();
            }
        }

        /// <summary>
        /// Stops reloading for good. run would have to be called again to create a new timer.
        /// </summary>
        public void onHaltPlugin()
        {
            if (reloadTimer != null)
            {
                reloadTimer.Close();
                reloadTimer = null;
            }
        }
       
        #endregion
    }
    /// <summary>
    /// A full-screen overlay holding a fixed-size panel with a header, several body text fields and
    /// OK/up/down buttons. The body text is split into pages by measuring it through the text
    /// fields.
    /// </summary>
    class CPopupDetail : Canvas
    {
        String myBgIcon = "";
        CIconVector bgIcon = null;
        CButtonData myBtnOkData = null;
        CButtonData myBtnDownData = null;
        CButtonData myBtnUpData = null;
        CButton myBtnOk = null;
        CButton myBtnDown = null;
        CButton myBtnUp = null;

        int myWidth = 0;
        int myHeight = 0;
        Canvas baseCanvas = null;

        CTextData myHeaderData = null;
        CText myHeader = null;
        List<CTextData> myBodyListData = null;
        List<CText> myBodyList = null;
        String bodyValue = null;
        /// <summary>
        /// Character offset in bodyValue up to which the body has been measured so far.
        /// </summary>
        int bodyPos = 0;
        /// <summary>
        /// Slice boundaries within bodyValue: N slices are stored as N+1 offsets, starting with 0.
        /// </summary>
        List<int> sliceList = null;
        /// <summary>
        /// Index of the slice shown in the first body field.
        /// </summary>
        int topBodyPos = 0;
        /// <summary>
        /// Which of the first two body fields takes the next measuring request; it alternates
        /// between 0 and 1.
        /// </summary>
        int bodyCase = 0;
        Canvas blockingCanvas = null;

        /// <summary>
        /// width and height are required: int.Parse throws when either is missing or not numeric,
        /// and the exception is not caught here or in the reader. Each body element adds one more
        /// text field to the page; header and buttons keep the last occurrence.
        /// </summary>
        public void onDesignData(XmlReader _xml)
        {
            myBodyListData = new List<CTextData>();
            myBodyList = new List<CText>();
            sliceList = new List<int>();

            myWidth = int.Parse(_xml.GetAttribute("width"));
            myHeight = int.Parse(_xml.GetAttribute("height"));
            myBgIcon = _xml.GetAttribute("ico");
            if (!_xml.IsEmptyElement)
            {
                String elementName = _xml.Name;
                while (_xml.Read())
                {
                    if (_xml.NodeType == XmlNodeType.EndElement && _xml.Name == elementName) break;

                    if (_xml.NodeType == XmlNodeType.Element)
                        switch (_xml.Name)
                        {
                            case ("btn_ok"):
                                myBtnOkData = new CButtonData(_xml);
                                break;
                            case ("btn_up"):
                                myBtnUpData = new CButtonData(_xml);
                                break;
                            case ("btn_down"):
                                myBtnDownData = new CButtonData(_xml);
                                break;
                            case ("header"):
                                myHeaderData = new CTextData(_xml);
                                break;
                            case ("body"):
                                myBodyListData.Add(new CTextData(_xml));
                                break;
                        }
                }
            }
        }

        /// <summary>
        /// Needs run to have been called, because baseCanvas, the buttons and the text fields are
        /// made there. On first use it adds a full-size transparent blocking canvas and then this
        /// overlay to the main canvas, so the overlay lies above the blocker.
        /// </summary>
        public void onStart(Canvas _quad, String _header, String _body)
        {
            try
            {
                if (blockingCanvas == null)
                {
                    blockingCanvas = new Canvas();
                    blockingCanvas.Width = CQuadEnvironment._item.mainCanvas.Width;
                    blockingCanvas.Height = CQuadEnvironment._item.mainCanvas.Height;
                    blockingCanvas.SetValue(Canvas.TopProperty, 0.0);
                    blockingCanvas.SetValue(Canvas.LeftProperty, 0.0);
                    // An alpha-0 brush, unlike a null background, still takes mouse input in WPF,
                    // so the visible blocker catches clicks meant for controls underneath.
                    blockingCanvas.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                    blockingCanvas.Visibility = Visibility.Hidden;
                    CQuadEnvironment._item.mainCanvas.Children.Add(blockingCanvas);

                    CQuadEnvironment._item.mainCanvas.Children.Add(this);
                }

                // Centres the panel over _quad, offset by the position of _quad's parent canvas.
                // For example, parent left 100, quad width 400 and panel width 300 give a left of
                // 150.
                Double zeroX = Canvas.GetLeft((Canvas)_quad.Parent) + (_quad.Width - myWidth) / 2.0;
                Double zeroY = Canvas.GetTop((Canvas)_quad.Parent) + (_quad.Height - myHeight) / 2.0;
                baseCanvas.SetValue(Canvas.TopProperty, zeroY);
                baseCanvas.SetValue(Canvas.LeftProperty, zeroX);


                if (myHeader != null)
                {
                    myHeader._text = _header;
                }
                sliceList.Clear();
                // Body text is capped at 1000 characters before it is paged.
                if (_body.Length <= 1000) bodyValue = _body;
                else bodyValue = _body.Substring(0, 1000);

                bodyPos = 0;
                bodyCase = 0;
                myBtnUp._active = false;
                myBtnDown._active = false;

                sliceList.Add(0);
                topBodyPos = bodyPos;
                // Measuring alternates between body fields 0 and 1, so it starts only with at
                // least two fields. The popup becomes visible only through onSliceComplete, and
                // never directly from here.
                if (myBodyList.Count > 1)
                {
                    // Each request offers at most 80 characters; the text handed back to
                    // onSliceComplete marks where the next slice begins.
                    myBodyList[0].setMultilineText(bodyValue.Substring(0, Math.Min(80, bodyValue.Length)), onSliceComplete);
                }
            }
            catch (Exception _e)
            {
                CLog.logError(_e.ToString());
            }
        }
        /// <summary>
        /// The returned text is found in the rest of the body, bodyPos moves past it, and the new
        /// offset is stored as a boundary. For example, with a 200-character body, 70 characters
        /// returned from offset 0 make sliceList [0,70], and the next request offers offsets 70 to
        /// 150 to the other field. An empty text, or reaching the end, ends the measuring and shows
        /// page one.
        /// </summary>
        public void onSliceComplete(String _text)
        {
            try
            {
                bool finished = true;
                if (_text.Length > 0)
                {
                    int l = bodyValue.Substring(bodyPos).IndexOf(_text);
                    bodyPos += l + _text.Length;
                    sliceList.Add(bodyPos);
                    if (bodyPos < bodyValue.Length)
                    {
                        finished = false;
                        bodyCase = Math.Abs(bodyCase - 1);
                        myBodyList[bodyCase].setMultilineText(bodyValue.Substring(bodyPos, Math.Min(80, bodyValue.Length - bodyPos)), onSliceComplete);
                    }
                }
                if (finished)
                {
                    showFirstPage();
                }
            }
            catch (Exception _e)
            {
                CLog.logError(_e.ToString());
            }
        }
        /// <summary>
        /// Shows the blocker first, then the panel, starting from slice 0.
        /// </summary>
        void showFirstPage()
        {
            if (blockingCanvas != null) blockingCanvas.Visibility = Visibility.Visible;

            topBodyPos = 0;
            scrollTo();
            this.Visibility = Visibility.Visible;
         
        }

        /// <summary>
        /// Body field i gets slice topBodyPos+i; fields past the last slice are cleared. For
        /// example, sliceList [0,70,140,200] holds 3 slices, so with 2 fields at top 0 the fields
        /// show slices 0 and 1. Down is active because 0 &lt; 4-2-1, and up is inactive.
        /// </summary>
        void scrollTo()
        {
            try
            {
                for (int i = 0; i < myBodyList.Count; i++)
                {
                    String txt = "";
                    int index = topBodyPos + i;
                    if (index < sliceList.Count - 1)
                    {
                        txt = bodyValue.Substring(sliceList[index], sliceList[index + 1] - sliceList[index]);
                    }
                    myBodyList[i].setMultilineText(txt, null);
                }
                myBtnUp._active = topBodyPos > 0;
                myBtnDown._active = topBodyPos < (sliceList.Count - myBodyList.Count - 1);
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        /// <summary>
        /// Pages back by the number of body fields and stops at the first slice.
        /// </summary>
        void callListUp()
        {
            try
            {
                topBodyPos -= myBodyList.Count;
                if (topBodyPos < 0) topBodyPos = 0;
                scrollTo();
            }
            catch (Exception _e)
            {
                CLog.logError(_e.ToString());
            }
        }
        /// <summary>
        /// Pages forward by the number of fields, but clamps so that the last page stays full. In
        /// the example of 3 slices and 2 fields, top 0 moves to 2 and is clamped to 1, showing
        /// slices 1 and 2. A body shorter than one page falls back to 0.
        /// </summary>
        void callListDown()
        {
            try
            {
                topBodyPos += myBodyList.Count;
                if (topBodyPos > sliceList.Count - myBodyList.Count - 1) topBodyPos = sliceList.Count - myBodyList.Count - 1;
                if (topBodyPos < 0) topBodyPos = 0;
                scrollTo();
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        /// <summary>
        /// Builds the overlay at main canvas size and creates the panel, its optional background
        /// icon, buttons and text fields from the design data. The overlay starts hidden; onStart
        /// attaches it to the main canvas.
        /// </summary>
        public void run()
        {
            try
            {
                this.Width = CQuadEnvironment._item.mainCanvas.Width;
                this.Height = CQuadEnvironment._item.mainCanvas.Height;
                this.SetValue(Canvas.TopProperty, 0.0);
                this.SetValue(Canvas.LeftProperty, 0.0);
                this.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

                baseCanvas = new Canvas();
                baseCanvas.Width = myWidth;
                baseCanvas.Height = myHeight;
                baseCanvas.SetValue(Canvas.TopProperty, 0.0);
                baseCanvas.SetValue(Canvas.LeftProperty, 0.0);

                if (myBgIcon != null)
                {
                    bgIcon = CIconVector.create(myBgIcon, myWidth, myHeight, baseCanvas);
                }
                myBtnOk = CButton.create(myBtnOkData, baseCanvas, callClose);
                myBtnUp = CButton.create(myBtnUpData, baseCanvas, callListUp);
                myBtnDown = CButton.create(myBtnDownData, baseCanvas, callListDown);

                myHeader = CText.create(myHeaderData, baseCanvas);
                foreach (CTextData data in myBodyListData)
                {
                    myBodyList.Add(CText.create(data, baseCanvas));
                }

                this.Visibility = Visibility.Hidden;
                this.Children.Add(baseCanvas);
            }
            catch (Exception _e)
            {
                CLog.logError(_e.ToString());
            }
        }

        public void abort()
        {
            callClose();
        }
        /// <summary>
        /// Hides the overlay and the blocker but keeps them attached, so the next onStart reuses
        /// them.
        /// </summary>
        void callClose()
        {
            this.Visibility = Visibility.Collapsed;
            if (blockingCanvas != null) blockingCanvas.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// One archive entry. The date string is read as fixed-width digits: four for the year, then
    /// two each for month, day, hour, minute and second. If the string is too short or holds
    /// invalid values, myPubDate stays DateTime.MinValue.
    /// </summary>
    class CMsgItem
    {
        public String myTitle = null;
        public DateTime myPubDate = DateTime.MinValue;
        public CMsgItem(String _title, String _date)
        {
            myTitle = _title;
            try
            {
                myPubDate = new DateTime(
                    int.Parse(_date.Substring(0, 4)),
                    int.Parse(_date.Substring(4, 2)),
                    int.Parse(_date.Substring(6, 2)),
                    int.Parse(_date.Substring(8, 2)),
                    int.Parse(_date.Substring(10, 2)),
                    int.Parse(_date.Substring(12, 2)));
            }
            catch
            { 
            }
        }
    }

    /// <summary>
    /// One configured archive. It asks the environment for its entries, keeps the latest result and
    /// serves it to the reader as list rows or as a single item.
    /// </summary>
    class CMsgArchiv
    {
        public int myId = 0;
        public int archiveID = 0;
        public String myTitel = "";
        public String myIcon = "";
        CQuadMsgArchReader myQuadMsgArchReader = null;

        /// <summary>
        /// Null until the first load completes; each completed load replaces it as a whole.
        /// </summary>
        List<CMsgItem> myItemList = null;
        /// <summary>
        /// Scroll line saved by the reader when switching away from this channel.
        /// </summary>
        public int myTopPos = 0;

        public delegate void dlgOnDataChanged();

        public CMsgArchiv(CQuadMsgArchReader _arg)
        {
            myQuadMsgArchReader = _arg;
        }

        /// <summary>
        /// A missing id or archid leaves the default 0. A value that doesn't parse ends the read,
        /// so later attributes keep their defaults; title and icon become null if absent.
        /// </summary>
        public void onProjectData(XmlReader _xml)
        {
            try
            {
                String id = _xml.GetAttribute("id");
                if (id != null) myId = int.Parse(id);
                id = _xml.GetAttribute("archid");
                if (id != null) archiveID = int.Parse(id);
                myTitel = _xml.GetAttribute("title");
                myIcon = _xml.GetAttribute("icon");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Requests the archive identified by archiveID, with onMsgArchivComplete as the callback.
        /// Failures to start the request are logged.
        /// </summary>
        public void checkReload()
        {
            try
            {
                CQuadEnvironment._item.getMsgArchiv(archiveID, 1000, onMsgArchivComplete);
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        /// <summary>
        /// Dates and texts are paired by index, and reading stops at the first null date; a texts
        /// array shorter than that throws and is logged. The list is replaced even for null arrays,
        /// but only a non-empty result notifies the reader.
        /// </summary>
        void onMsgArchivComplete(int _key, String[] _date, String[] _text)
        {
            try
            {
                myItemList = new List<CMsgItem>();
                if (_date != null && _text != null)
                {
                    int pos = 0;
                    foreach (String dat in _date)
                    {
                        if (dat == null) break;
                        myItemList.Add(new CMsgItem(_text[pos], dat));
                        pos++;
                    }
                    if (myItemList.Count > 0)
                    {
                        // Dispatcher.Invoke runs onDataChanged on the thread that owns the main
                        // canvas and waits for it, so the list is updated there whichever thread
                        // delivers the callback.
                        CQuadEnvironment._item.mainCanvas.Dispatcher.Invoke(DispatcherPriority.Normal, new dlgOnDataChanged(this.onDataChanged));
                    }
                }
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        public void onDataChanged()
        {
            try
            {
                myQuadMsgArchReader.onDataChanged(1, myId);
            }
            catch (Exception exc)
            {
                CLog.logError(exc.ToString());
            }
        }
        /// <summary>
        /// Returns null outside 0..Count-1. It needs a completed load, because myItemList is null
        /// until then.
        /// </summary>
        public CMsgItem getItemByPos(int _pos)
        {
            if (_pos >= 0 && _pos < myItemList.Count)
            {
                return myItemList[_pos];
            }
            return null;
        }
        /// <summary>
        /// Returns an empty list before the first load. Each row holds the date text, the title and
        /// the archive's icon.
        /// </summary>
        public List<CListeDataItem> getTitleList()
        {
            List<CListeDataItem> retList = new List<CListeDataItem>();
            lock (this)
            {
                if (myItemList != null)
                {
                    foreach (CMsgItem item in myItemList)
                    {
                        CListeDataItem dataItem = new CListeDataItem();
                        dataItem.myText1 = item.myPubDate.ToString();
                        dataItem.myText2 = item.myTitle;
                        dataItem.myIcon = myIcon;
                        retList.Add(dataItem);
                    }
                }
            }
            return retList;
        }
    }
}
