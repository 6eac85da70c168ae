using NAudio.Wave;

namespace WpfApp
{
    /// <summary>A test signal the PC plays into one input channel (MainWindow.OpenAudioLogic).</summary>
    public class AudioLogic
    {
        /// <summary>The input channel it plays into.</summary>
        public string Channel;

        /// <summary>What plays it.</summary>
        public IWavePlayer Player;

        /// <summary>Stops the signal.</summary>
        public void CloseAudio()
        {
            if (Player != null)
            {
                Player.Stop();
                Player.Dispose();
                Player = null;
            }
        }
    }
}
