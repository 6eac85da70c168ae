using System;
using NAudio.CoreAudioApi;

namespace AppControl
{
    /// <summary>This PC's sound output (its default playback endpoint, through NAudio.Wasapi), and its sound input (Input, an AudioIn).</summary>
    public class AudioOut
    {
        private readonly MMDevice device = new MMDeviceEnumerator().GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);

        public object Input = new AudioIn();

        /// <summary>The output's volume, from 0 to 1.</summary>
        public float Gain
        {
            get { return device.AudioEndpointVolume.MasterVolumeLevelScalar; }
            set { device.AudioEndpointVolume.MasterVolumeLevelScalar = value; }
        }

        /// <summary>A volume from 0 to 1 in dB (-80 dB and up).</summary>
        public static double GainSliderConvertdB(double gain)
        {
            return 20 * Math.Log10(Math.Max(gain, 1e-4));
        }
    }
}
