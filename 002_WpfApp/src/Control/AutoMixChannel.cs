using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>One input channel of the auto-mix page.</summary>
    public class AutoMixChannel : UserControl
    {
        /// <summary>The input channel it shows, from 0.</summary>
        public int ChannelIndex { get; set; }
    }
}
