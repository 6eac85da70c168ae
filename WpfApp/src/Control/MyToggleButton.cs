/*
 * Adds a ShowArrow visibility property to a toggle button, registered once in the static
 * constructor, with the default style key pointed at this type so its own template, which can bind
 * ShowArrow, is used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WpfApp.Control
{
    public class MyToggleButton : ToggleButton
    {
        static MyToggleButton()
        {
            ShowArrowProperty = ControlExtend.RegisterProperty("ShowArrow", typeof(Visibility), typeof(MyToggleButton),
                Visibility.Hidden);
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyToggleButton),
                new FrameworkPropertyMetadata(typeof(MyToggleButton)));
        }

        public MyToggleButton()
        {
        }

        public static readonly DependencyProperty ShowArrowProperty;

        public Visibility ShowArrow
        {
            get => (Visibility)GetValue(ShowArrowProperty);
            set => SetValue(ShowArrowProperty, value);
        }
    }
}
