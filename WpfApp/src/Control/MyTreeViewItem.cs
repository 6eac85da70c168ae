/*
 * Adds two brush properties, SelectedBackground and SelectedForeground, to a tree item as
 * dependency properties, so a style or template can bind them and XAML can set them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WpfApp.Control
{
    public class MyTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Runs once before any instance exists, so both property fields are filled before the
        /// wrappers use them. Overriding the default style key makes WPF look up the style keyed by
        /// this subclass instead of the plain TreeViewItem style.
        /// </summary>
        static MyTreeViewItem()
        {
            SelectedBackgroundProperty =
                ControlExtend.RegisterProperty("SelectedBackground", typeof(Brush), typeof(MyTreeViewItem));
            SelectedForegroundProperty =
                ControlExtend.RegisterProperty("SelectedForeground", typeof(Brush), typeof(MyTreeViewItem));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyTreeViewItem),
                new FrameworkPropertyMetadata(typeof(MyTreeViewItem)));
        }

        public MyTreeViewItem()
        {
        }

        public Brush SelectedBackground
        {
            get => (Brush)GetValue(SelectedBackgroundProperty);
            set => SetValue(SelectedBackgroundProperty, value);
        }

        public Brush SelectedForeground
        {
            get => (Brush)GetValue(SelectedForegroundProperty);
            set => SetValue(SelectedForegroundProperty, value);
        }

        public static readonly DependencyProperty SelectedBackgroundProperty;
        public static readonly DependencyProperty SelectedForegroundProperty;

        private void MyTreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
