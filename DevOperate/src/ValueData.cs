using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// Values of a device's data (DevMess.val, Param.val): its link and alignment state, and a
    /// channel's alignment entries (al) or the channels it follows (al_wear). Indexed by channel, a
    /// device's value gives that input channel's.
    /// </summary>
    public class ValueData
    {
        public List<AlgniItemData> al = new List<AlgniItemData>();
        public Dictionary<short, float> al_wear = new Dictionary<short, float>();
        /// <summary>The state of the device's AVB link; at 2 its delays cannot be edited.</summary>
        public int link_state;
        /// <summary>1 to 3: the input (tx) or output (rx) side is being aligned.</summary>
        public int tx_al_status;
        public int rx_al_status;
        /// <summary>The input channels of the device whose value this is.</summary>
        internal AlgniData channels;

        public ValueData this[short ch]
        {
            get { return channels.Val(ch).val; }
        }
    }
}
