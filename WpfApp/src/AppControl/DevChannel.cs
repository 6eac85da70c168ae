using DevOperate;

namespace AppControl
{
    /// <summary>One channel of a device: its name, its protection lock and its noise gate (kept in the device's parameters).</summary>
    public class DevChannel
    {
        /// <summary>From 1; also picks the channel's noise gate on the device (gate ChannelID - 1).</summary>
        public readonly int ChannelID;
        public string Name;
        public readonly ProtectLock Lock = new ProtectLock();

        private readonly DevRelatedInfo rel;
        private readonly string defaultName;
        private MicNoiseGate noiseGate = new MicNoiseGate();

        public DevChannel(DevRelatedInfo rel, int channelID, string name)
        {
            this.rel = rel;
            ChannelID = channelID;
            Name = defaultName = name;
        }

        /// <summary>The noise gate: one object, which keeps what is set in it; ReadNoiseGate fills it from the device.</summary>
        public MicNoiseGate NoiseGate
        {
            get { return noiseGate; }
        }

        /// <summary>Takes the noise gate the device has into NoiseGate.</summary>
        public void ReadNoiseGate()
        {
            IXTEDORSoundEngine.ReadMicNoiseGate(rel.DevMess, ChannelID - 1, noiseGate);
        }

        /// <summary>Gives the channel its first name back and sets its noise gate to the defaults on the device.</summary>
        public void Reset()
        {
            Name = defaultName;
            IXTEDORSoundEngine.WriteMicNoiseGate(rel.DevMess, ChannelID - 1, noiseGate = new MicNoiseGate());
        }
    }
}
