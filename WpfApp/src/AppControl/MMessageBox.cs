/*
 * Shows a WPF message box, passing text as the message and title as its caption.
 */
using System.Windows;

namespace AppControl
{
    /// <summary>The dialogs' message box.</summary>
    public static class MMessageBox
    {
        public static MessageBoxResult Show(string title, string text)
        {
            return MessageBox.Show(text, title);
        }
    }
}
