using System.Windows;
using System.Windows.Controls;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm
{
    /// <summary>The loading screen: a small window over the program while a command is under way.</summary>
    public class LoadingInfo
    {
        public static readonly LoadingInfo Instance = new LoadingInfo();

        private Window window;

        /// <summary>Shows text, or offlineText when the current device does not answer, followed by detail.</summary>
        public void Show(string text, string offlineText, string detail)
        {
            Close();
            bool online = DevDataOpr.Instance.CurRelatedInfo != null && DevDataOpr.Instance.CurRelatedInfo.MyDevice.OnLine;
            window = new Window
            {
                Content = new TextBlock { Text = (online ? text : offlineText) + detail, Margin = new Thickness(16) },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.ToolWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = false,
                Topmost = true
            };
            window.Show();
        }

        public void Close()
        {
            if (window != null)
                window.Close();
            window = null;
        }
    }
}
