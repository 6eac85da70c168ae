/*
 * Exposes four of WPF's predefined Brushes as static read-only fields, so every effect control
 * shares the same brush instances.
 */
using System.Windows.Media;

namespace DevOperate.Sound
{
    /// <summary>The brushes the effect controls mark focus with.</summary>
    public static class EffPublicAim
    {
        public static readonly Brush Blue = Brushes.Blue;
        public static readonly Brush LightBlue = Brushes.LightBlue;
        public static readonly Brush Transparent = Brushes.Transparent;
        public static readonly Brush WhiteSmoke = Brushes.WhiteSmoke;
    }
}
