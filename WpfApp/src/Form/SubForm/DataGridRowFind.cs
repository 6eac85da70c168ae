/*
 * Searches a WPF visual tree for a descendant of a given type, testing each child before
 * descending into it.
 */
using System.Windows;
using System.Windows.Media;

namespace WpfApp.Form.SubForm
{
    public static class DataGridRowFind
    {
        /// <summary>The first T under parent, depth first; null when there is none.</summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A child that is T is returned before its own children are looked at; otherwise
                // its whole subtree is searched before the next sibling.
                T found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
