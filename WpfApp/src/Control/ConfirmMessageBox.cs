using System.Windows;

namespace WpfApp.Control
{
    /// <summary>Asks the user to confirm text; Result is the button they chose.</summary>
    public class ConfirmMessageBox
    {
        private readonly string text;
        private readonly MessageBoxButton buttons;

        public MessageBoxResult Result { get; private set; } = MessageBoxResult.None;

        public ConfirmMessageBox(string text, MessageBoxButton buttons)
        {
            this.text = text;
            this.buttons = buttons;
        }

        public void ShowDialog()
        {
            Result = MessageBox.Show(text, "", buttons, MessageBoxImage.Warning);
        }
    }
}
