using System.Collections.Generic;

namespace WpfApp.Control
{
    /// <summary>A message to send (a BitOperation message), and the gain each channel was last given (dB), by channel.</summary>
    public class StackItem
    {
        public string Send;
        public Dictionary<string, int> Global = new Dictionary<string, int>();

        public object ShallowCopy()
        {
            return MemberwiseClone();
        }
    }
}
