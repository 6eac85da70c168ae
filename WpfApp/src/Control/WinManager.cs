using System.Windows.Controls;
using System.Windows.Media;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>A dialog's notice line: what was sent or received, or what went wrong.</summary>
    public class WinManager : TextBlock
    {
        public void ExNotice(string text, SendType type)
        {
            Foreground = Brushes.Black;
            Text = (type == SendType.Send ? "→ " : "← ") + text;
        }

        public void Stop(string text)
        {
            Foreground = Brushes.Red;
            Text = text;
        }

        /// <summary>Tells that something failed, from any thread (a device's answer comes on the parser's).</summary>
        public void FailedNodice(string text)
        {
            Dispatcher.Invoke(() => Stop(text));
        }
    }
}
