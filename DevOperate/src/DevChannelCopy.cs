using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>The channels a channel copy goes to, as FrmChannelCopy's check boxes hold them.</summary>
    public class DevChannelCopy
    {
        /// <summary>A channel: its name and its bytes in a copy (kind (1: input), channel, two bytes 0).</summary>
        public class DictionaryClass
        {
            public string Key;
            public byte[] Value;
        }

        /// <summary>The input channels, in order.</summary>
        public static readonly List<DictionaryClass> Channels = DevData._input3.Select((name, i) => new DictionaryClass { Key = name, Value = new byte[] { 0x01, (byte)(i + 1), 0x00, 0x00 } }).ToList();
    }
}
