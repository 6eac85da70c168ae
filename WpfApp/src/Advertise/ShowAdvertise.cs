using System;
using System.Windows;
using System.Windows.Input;
using DevOperate;
using WpfApp.Form.SubForm;

namespace Advertise
{
    /// <summary>
    /// What the command dialogs show while they load or save (the wait cursor over the whole program)
    /// and the message of a device's result.
    /// </summary>
    public static class ShowAdvertise
    {
        /// <summary>Shows the loading cursor; owner is the window that asks (there is one cursor for the program).</summary>
        public static void ShowLoadingSaving(int owner)
        {
            OnUI(() => Mouse.OverrideCursor = Cursors.Wait);
        }

        public static void HideLoadingSaving()
        {
            OnUI(() => Mouse.OverrideCursor = null);
        }

        /// <summary>Tells the user the result a device answered with (a Return_ErrCode).</summary>
        public static void ShowMessage(byte result)
        {
            ControlHelper.ShowMessage((Return_ErrCode)result, "");
        }

        private static void OnUI(Action action)
        {
            Application app = Application.Current;
            if (app != null)
                app.Dispatcher.Invoke(action);
        }
    }
}
