/*
 * Check box whose template is looked up by its own type, adding a HookColor brush, white by
 * default, for the tick inside the box.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// adjustment check Box pre template
    /// </summary>
    public class MyCheckBox : CheckBox
    {

        public static readonly DependencyProperty HookColorProperty;
        /// <summary>
        /// 钩(V内部的颜色)
        /// </summary>
        [Description("MyCheckBox框中钩的颜色")]
        public System.Windows.Media.Brush HookColor
        {
            get { return (System.Windows.Media.Brush)GetValue(HookColorProperty); }
            set { SetValue(HookColorProperty, value); }
        }
        static MyCheckBox()
        {
            // Registered through ControlExtend. The style-key override makes WPF apply a style
            // keyed on MyCheckBox instead of CheckBox's.
            HookColorProperty = ControlExtend.RegisterProperty(nameof(HookColor), typeof(System.Windows.Media.Brush), typeof(MyCheckBox), System.Windows.Media.Brushes.White);
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyCheckBox), new FrameworkPropertyMetadata(typeof(MyCheckBox)));
        }
    }
}
