/*
 * List box item that adds SelectedBackground and SelectedForeground brushes, both null by default,
 * for a style or template to apply when the item is selected. It does not override the default
 * style key, so it keeps ListBoxItem's default style. The brushes therefore take effect only where
 * a style written for this type uses them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// 重写listboxitem的样式
    /// </summary>
    public class MyListBoxItem : ListBoxItem
    {
        public MyListBoxItem()
        {
            this.Loaded += this.MyListBoxItem_Loaded;
        }

        private void MyListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
        }
        public static readonly DependencyProperty SelectedBackgroundProperty;
        public static readonly DependencyProperty SelectedForegroundProperty;
        static MyListBoxItem()
        {
            // Registered through ControlExtend with null defaults, so an unset brush reads back as
            // null.
            SelectedBackgroundProperty = ControlExtend.RegisterProperty(nameof(SelectedBackground), typeof(Brush), typeof(MyListBoxItem), null);
            SelectedForegroundProperty = ControlExtend.RegisterProperty(nameof(SelectedForeground), typeof(Brush), typeof(MyListBoxItem), null);
        }
        /// <summary>
        /// 背景颜色
        /// </summary>
        public Brush SelectedBackground
        {
            get { return (Brush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }
        /// <summary>
        /// 前景色（选中时显示）
        /// </summary>
        public Brush SelectedForeground
        {
            get { return (Brush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }
    }

}
