using NAudio.CoreAudioApi;

namespace WpfApp.Operation
{
    /// <summary>A render endpoint of this PC heard back (loopback), as in cinema mode: its strip shows one level for the channels it carries.</summary>
    public class NAudioLoopback : NAudioDevice
    {
        public NAudioLoopback(MMDevice device, int index) : base(device, index)
        {
        }
    }
}
