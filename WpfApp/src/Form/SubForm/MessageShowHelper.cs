using System.Windows;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm
{
    /// <summary>Message boxes whose text is a key's text in the language table's group MessageShowHelper.</summary>
    public static class MessageShowHelper
    {
        public static void ShowInfo(string key)
        {
            MessageBox.Show(Text(key), "", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>Tells that an operation went wrong.</summary>
        public static void ShowOperateInfo(string key)
        {
            MessageBox.Show(Text(key), "", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private static string Text(string key)
        {
            return new MultiLang().GetClassText(typeof(MessageShowHelper), key);
        }
    }
}
