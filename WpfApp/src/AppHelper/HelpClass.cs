using System.Windows.Input;

namespace AppHelper
{
    public static class HelpClass
    {
        /// <summary>The cut shortcut (Ctrl+X); equal to the KeyEventArgs of a key press that is it.</summary>
        public static readonly KeyStroke CutKeyEvent = new KeyStroke(Key.X, ModifierKeys.Control);
    }
}
