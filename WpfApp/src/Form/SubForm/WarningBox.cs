using System.Windows;

namespace WpfApp.Form.SubForm
{
    /// <summary>The dialogs' warnings.</summary>
    public static class WarningBox
    {
        /// <summary>Shows text with title and buttons; true when the user took it (OK or Yes).</summary>
        public static bool? FormShow(string text, string title = "", MessageBoxButton buttons = MessageBoxButton.OK)
        {
            MessageBoxResult result = MessageBox.Show(text, title, buttons);
            return result == MessageBoxResult.OK || result == MessageBoxResult.Yes;
        }
    }
}
