using System;
using System.Data;
using NAudio.CoreAudioApi;

namespace AppControl
{
    /// <summary>This PC's sound input (its default recording endpoint, through NAudio.Wasapi).</summary>
    public class AudioIn
    {
        private readonly MMDevice device = new MMDeviceEnumerator().GetDefaultAudioEndpoint(DataFlow.Capture, Role.Multimedia);

        /// <summary>Mutes the input while the main level in row["Value"] (dB) is at the bottom (-80 dB), and unmutes it otherwise.</summary>
        public void AudioInRenderMute(DataRow row)
        {
            device.AudioEndpointVolume.Mute = Convert.ToDouble(row["Value"]) <= -80;
        }
    }
}
