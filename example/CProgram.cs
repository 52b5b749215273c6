// Example host: does the home-server client's part, and no more: it runs the plug-in in a window.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using hs_client_framework;

namespace hs_client_quad_meldungsarchive.Example
{
    static class CProgram
    {
        /// <summary>
        /// WPF needs its user interface on a single-threaded apartment thread, and Main creates
        /// every control here.
        /// </summary>
        [STAThread]
        static void Main(String[] _args)
        {
            String baseDir = AppDomain.CurrentDomain.BaseDirectory;
            Canvas mainCanvas = new Canvas() { Width = 800, Height = 480 };
            // At 760 by 440 and placed at 20,20 inside the 800 by 480 canvas, this leaves a
            // 20-pixel margin on each side.
            Canvas quad = new Canvas() { Width = 760, Height = 440 };
            Canvas.SetLeft(quad, 20);
            Canvas.SetTop(quad, 20);
            Canvas display = new Canvas() { Width = 760, Height = 440 };
            quad.Children.Add(display);
            mainCanvas.Children.Add(quad);
            // The archive folder is the first argument if one is given, else msgarchiv beside the
            // executable; the stub's getMsgArchiv reads <archive id>.txt from there.
            CQuadEnvironment._item = new CQuadEnvironment(mainCanvas, _args.Length > 0 ? _args[0] : Path.Combine(baseDir, "msgarchiv"));

            IQuadContent plugin = new CQuadMsgArchReader();
            plugin.init(1, "Meldungsarchive");
            // Both XML files come from the executable's folder; a missing one throws and ends Main
            // before any window opens.
            plugin.onDesignData(File.ReadAllBytes(Path.Combine(baseDir, "design.xml")));
            plugin.onProjectData(File.ReadAllBytes(Path.Combine(baseDir, "project.xml")));
            plugin.run(display);
            plugin.show(0);

            Window window = new Window() { Title = plugin._title, Content = mainCanvas, SizeToContent = SizeToContent.WidthAndHeight };
            window.KeyDown += delegate (Object _sender, KeyEventArgs _e) { if (_e.Key == Key.Escape) plugin.onAbortAction(); };
            window.Closed += delegate { plugin.clear(); plugin.onHaltPlugin(); };
            // Run blocks until the window is closed, and closing it fires the Closed handler above
            // that clears and halts the plug-in.
            new Application().Run(window);
        }
    }
}
