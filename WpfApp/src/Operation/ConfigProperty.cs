using System.Windows;

namespace WpfApp.Operation
{
    public static class ConfigProperty
    {
        /// <summary>The program's main window, set when it is created.</summary>
        public static Window MainWindow;
    }
}
