using System.Windows;

namespace WpfApp.Form.SubForm
{
    /// <summary>The window the preset dialogs' own dialogs belong to: the main window.</summary>
    public static class VideoMenu
    {
        public static Window Instance
        {
            get { return MainWindow._mw; }
        }
    }
}
