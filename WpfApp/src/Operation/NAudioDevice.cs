using NAudio.CoreAudioApi;
using WpfApp.Control;

namespace WpfApp.Operation
{
    /// <summary>
    /// A sound device of this PC (a Windows audio endpoint, through NAudio.Wasapi) that carries a
    /// device's channels; Index is its slot in OnlyShowVU.UsbVU, GainControl the strip that shows it.
    /// </summary>
    public class NAudioDevice
    {
        protected readonly MMDevice device;
        public int Index;
        public GainControl GainControl;

        public NAudioDevice(MMDevice device, int index)
        {
            this.device = device;
            Index = index;
        }

        /// <summary>Whether the endpoint is there and working.</summary>
        public bool Connection
        {
            get { return device != null && device.State == DeviceState.Active; }
        }

        /// <summary>The endpoint's volume, in dB.</summary>
        public float Volume
        {
            get { return device.AudioEndpointVolume.MasterVolumeLevel; }
            set { device.AudioEndpointVolume.MasterVolumeLevel = value; }
        }
    }
}
