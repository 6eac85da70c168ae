using System.Windows;

namespace Common
{
    /// <summary>Settings attached to buttons.</summary>
    public static class ButtonExt
    {
        /// <summary>Whether what the button switches is there to switch; the button is dimmed while it is not.</summary>
        public static readonly DependencyProperty IsValidProperty = DependencyProperty.RegisterAttached(
            "IsValid", typeof(bool), typeof(ButtonExt),
            new PropertyMetadata(true, (d, e) => ((UIElement)d).Opacity = (bool)e.NewValue ? 1 : 0.5));

        public static void SetIsValid(DependencyObject button, bool value)
        {
            button.SetValue(IsValidProperty, value);
        }
    }
}
