using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// A device's automatic mixer: its entries (keyed "0001" to "0020" by the device's own
    /// numbering, inputs 1-8, outputs 1-16 from "0009", inputs 9-16 from "0019"; and "CH" + the
    /// hex of a gain channel's number), the sets it runs, and the senior mix switch.
    /// </summary>
    public class MixerDevice : DevMess
    {
        public Dictionary<string, ProMixer> ProMixerList = new Dictionary<string, ProMixer>();
        public List<RunTeleSet> RunTeleSetList = new List<RunTeleSet> { new RunTeleSet() };

        public MixerDevice(DevRelatedInfo related) : base(related)
        {
            for (int i = 1; i <= 0x20; i++)
                ProMixerList.Add(i.ToString("X4"), new ProMixer(i.ToString("X4")));
            for (int i = 1; i <= MixInfo.GainChannels; i++)
                ProMixerList.Add("CH" + i.ToString("X2"), new ProMixer("CH" + i.ToString("X2")));
        }

        public DevRelatedInfo mDevRelatedInfo
        {
            get { return RelatedInfo; }
        }

        /// <summary>Whether the senior mix is on, as the device's data holds it.</summary>
        public bool MaxInOutChangeVol
        {
            get { return RelatedInfo.DevMess.GetParam(MixInfo.SeniorMixKey).Level == 1; }
        }
    }
}
