using System.Windows;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>The command dialogs' message box.</summary>
    public static class ControlHelper
    {
        public static void ShowMessage(string text)
        {
            Application app = Application.Current;
            if (app != null)
                app.Dispatcher.Invoke(() => MessageBox.Show(text));
        }

        /// <summary>Tells how the device took an operation (text): the language table's text of the result after it.</summary>
        public static void ShowMessage(Return_ErrCode code, string text)
        {
            ShowMessage((text + " " + ProTools.GetLangByKey(code.ToString())).Trim());
        }
    }
}
