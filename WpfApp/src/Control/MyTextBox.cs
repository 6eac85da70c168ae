using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>A text box that knows whether the user has typed in it since its text last came from the device.</summary>
    public class MyTextBox : TextBox
    {
        public bool IsModified { get; set; }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            IsModified = true;
            base.OnTextInput(e);
        }
    }
}
