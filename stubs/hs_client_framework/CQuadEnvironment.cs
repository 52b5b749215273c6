// Stand-in for the host client's framework (hs_client_framework): the home-server client that loads
// this plug-in, and the home server it talks to, are not here. Only what the plug-in and the example call.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Controls;

namespace hs_client_framework
{
    // What the host calls on a plug-in ("Quad").
    public interface IQuadContent
    {
        void init(int _id, String _titel);
        void onDesignData(byte[] _data);
        void onProjectData(byte[] _data);
        void onUserDefData(byte[] _data);
        void run(Canvas _display);
        void show(int _pos);
        void clear();
        void onSetConfigState(bool _state);
        void onBroadcast(String _msg, String _value);
        void onAbortAction();
        void onHaltPlugin();
        int _id { get; set; }
        String _title { get; set; }
    }

    public static class CLog
    {
        public static void logError(String _text)
        {
            Console.Error.WriteLine(_text);
        }
    }

    public class CQuadEnvironment
    {
        public static CQuadEnvironment _item = null;
        public Canvas mainCanvas = null;
        String myArchivFolder = null;

        public CQuadEnvironment(Canvas _mainCanvas, String _archivFolder)
        {
            mainCanvas = _mainCanvas;
            myArchivFolder = _archivFolder;
        }

        // Stands in for the home server's message archive: the file <archive id>.txt in the archive folder,
        // one message a line as yyyyMMddHHmmss;text. Answers on a worker thread; null arrays when it can't be read.
        public void getMsgArchiv(int _archivId, int _count, Action<int, String[], String[]> _callback)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                String[] dates = null;
                String[] texts = null;
                try
                {
                    String[] lines = File.ReadLines(Path.Combine(myArchivFolder, _archivId + ".txt")).Take(_count).ToArray();
                    dates = new String[lines.Length];
                    texts = new String[lines.Length];
                    for (int i = 0; i < lines.Length; i++)
                    {
                        int pos = lines[i].IndexOf(';');
                        dates[i] = pos < 0 ? "" : lines[i].Substring(0, pos);
                        texts[i] = lines[i].Substring(pos + 1);
                    }
                }
                catch (Exception exc)
                {
                    CLog.logError(exc.ToString());
                    dates = texts = null;
                }
                _callback(_archivId, dates, texts);
            });
        }
    }
}
