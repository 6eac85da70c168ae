/*
 * Declares a lookless status lamp with two flags, Online and IsWarn, and three brushes for the
 * offline, online and warning states. All five are dependency properties, so styles, triggers and
 * bindings can set them. They are registered in the static constructor together with the default
 * style key override for this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
    public class StatusLight : UserControl
    {
        public static readonly DependencyProperty OnlineProperty;
        public static readonly DependencyProperty IsWarnProperty;
        public static readonly DependencyProperty OfflineColorProperty;
        public static readonly DependencyProperty OnlineColorProperty;
        public static readonly DependencyProperty WarnColorProperty;
        static StatusLight()
        {
            // Both flags default to false, so a lamp that is never set is neither online nor
            // warning.
            OnlineProperty = ControlExtend.RegisterProperty("Online", typeof(bool), typeof(StatusLight), false);
            IsWarnProperty = ControlExtend.RegisterProperty("IsWarn", typeof(bool), typeof(StatusLight), false);
            // OfflineColor and OnlineColor default to null, so they hold no brush until a style,
            // setter or binding supplies one.
            OfflineColorProperty = ControlExtend.RegisterProperty("OfflineColor", typeof(Brush), typeof(StatusLight), null);
            OnlineColorProperty = ControlExtend.RegisterProperty("OnlineColor", typeof(Brush), typeof(StatusLight), null);
            // WarnColor is the only brush with a default, the shared frozen Brushes.Blue, which
            // every instance can use without copying it.
            WarnColorProperty = ControlExtend.RegisterProperty("WarnColor", typeof(Brush), typeof(StatusLight), Brushes.Blue);
            // Makes WPF resolve the default style by the StatusLight type, so a style keyed to
            // this type supplies the lamp's template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusLight), new FrameworkPropertyMetadata(typeof(StatusLight)));
        }
        public Brush OfflineColor
        {
            get { return (Brush)GetValue(OfflineColorProperty); }
            set { SetValue(OfflineColorProperty, value); }
        }
        public Brush OnlineColor
        {
            get { return (Brush)GetValue(OnlineColorProperty); }
            set { SetValue(OnlineColorProperty, value); }
        }
        public Brush WarnColor
        {
            get { return (Brush)GetValue(WarnColorProperty); }
            set { SetValue(WarnColorProperty, value); }
        }
        public bool Online
        {
            get { return (bool)GetValue(OnlineProperty); }
            set { SetValue(OnlineProperty, value); }
        }
        public bool IsWarn
        {
            get { return (bool)GetValue(IsWarnProperty); }
            set { SetValue(IsWarnProperty, value); }
        }
        public StatusLight()
        {
        }
    }
}
