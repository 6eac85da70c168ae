using System.Windows;

namespace WpfApp.Tools
{
    public static class WindowHelpers
    {
        /// <summary>The window that hosts element, or null while it is in none.</summary>
        public static Window FindParentWindow(DependencyObject element)
        {
            return Window.GetWindow(element);
        }
    }
}
