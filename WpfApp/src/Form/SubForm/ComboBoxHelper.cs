using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    public static class ComboBoxHelper
    {
        /// <summary>Adds an item showing content whose Tag, and so the combo box's SelectedValue, is value.</summary>
        public static void AddItem(ComboBox com, object content, object value)
        {
            com.SelectedValuePath = "Tag";
            com.Items.Add(new ComboBoxItem { Content = content, Tag = value });
        }
    }
}
