/*
 * Describes a key plus its modifier keys, so that a KeyEventArgs can be compared with it by == and
 * !=.
 */
using System.Windows.Input;

namespace AppHelper
{
    /// <summary>A key with its modifier keys, compared with a key press by ==.</summary>
    public class KeyStroke
    {
        public readonly Key Key;
        public readonly ModifierKeys Modifiers;

        public KeyStroke(Key key, ModifierKeys modifiers)
        {
            Key = key;
            Modifiers = modifiers;
        }

        public static bool operator ==(KeyEventArgs e, KeyStroke stroke)
        {
            // A null event never matches, and the modifiers must match exactly: a Ctrl+Shift+X
            // press does not equal Ctrl+X.
            return !(e is null) && e.Key == stroke.Key && e.KeyboardDevice.Modifiers == stroke.Modifiers;
        }

        public static bool operator !=(KeyEventArgs e, KeyStroke stroke)
        {
            return !(e == stroke);
        }
    }
}
