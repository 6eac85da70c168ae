using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Common
{
    public static class MyWpfExtend
    {
        /// <summary>The named part of control's template (applying it first), or null.</summary>
        public static T GetTemplateChild<T>(System.Windows.Controls.Control control, string name) where T : class
        {
            control.ApplyTemplate();
            return control.Template?.FindName(name, control) as T;
        }
    }
}
