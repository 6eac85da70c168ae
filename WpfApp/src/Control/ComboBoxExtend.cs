using System.Collections;
using System.Windows.Controls;
using System.Windows.Data;

namespace WpfApp.Control
{
    public static class ComboBoxExtend
    {
        /// <summary>
        /// When the sources now (source) differ from those at launch (launch), shows items in box
        /// anew and selects selected again.
        /// </summary>
        public static void ResetComBox(this IEnumerable items, ComboBox box, int selected, string source, string launch)
        {
            if (source == launch)
                return;
            CollectionViewSource.GetDefaultView(items).Refresh();
            box.SelectedValue = selected;
        }
    }
}
