using System.Windows;

namespace WpfApp.Utils
{
    /// <summary>How the controls reach the main window, the main tool of the program.</summary>
    public static class Tool
    {
        /// <summary>The main window; null while there is none (as in a designer).</summary>
        public static Window mainWindow
        {
            get { return MainWindow._mw; }
        }

        public static MainWindow GetMainTool()
        {
            return MainWindow._mw;
        }

        public static bool IsNotNull(this object o)
        {
            return o != null;
        }
    }
}
