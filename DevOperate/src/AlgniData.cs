using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>A delay block: the alignment delays of one side's channels (DevMess.TxAL, DevMess.RxAL).</summary>
    public class AlgniData
    {
        /// <summary>The channels of a side, as the delay page shows them.</summary>
        public const int Channels = 16;

        public byte Bypass;
        public readonly Dictionary<short, AlgniChannel> items = new Dictionary<short, AlgniChannel>();

        public AlgniData()
        {
            for (short ch = 0; ch < Channels; ch++)
                items[ch] = new AlgniChannel();
        }

        /// <summary>The channels, by number (the same as items).</summary>
        public Dictionary<short, AlgniChannel> val
        {
            get { return items; }
        }

        public AlgniChannel Val(short ch)
        {
            return items[ch];
        }

        /// <summary>Each channel's delay (ms), in channel order.</summary>
        public float[] GetDelayTime()
        {
            return items.OrderBy(c => c.Key).Select(c => c.Value.dl).ToArray();
        }

        /// <summary>The address of a channel's entry in block (TX.AL, RX.AL), without a value: what CmdSetAudioPara's data starts with.</summary>
        public byte[] CopyNotVal(byte block, byte ch)
        {
            return new byte[] { block, ch };
        }
    }
}
