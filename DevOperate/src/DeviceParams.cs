using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    /// <summary>
    /// The devices of a system by kind, in order, the two microphone kinds (ANC, AI) first: each kind
    /// (its DevType as uint) with its devices, each a Param whose Value is its source (device type in
    /// the top byte, channel below).
    /// </summary>
    public class DeviceParams : List<KeyValuePair<uint, List<Param>>>
    {
        public DeviceParams()
        {
            GetDeviceList(DevType.ANC);
            GetDeviceList(DevType.AI);
        }

        /// <summary>The devices of kind type; a kind not listed yet is added, with none.</summary>
        public List<Param> GetDeviceList(DevType type)
        {
            lock (this)
            {
                foreach (KeyValuePair<uint, List<Param>> kind in this)
                    if (kind.Key == (uint)type)
                        return kind.Value;
                Add(new KeyValuePair<uint, List<Param>>((uint)type, new List<Param>()));
                return this[Count - 1].Value;
            }
        }

        /// <summary>The sources of all devices of the kinds given, in that order, comma-separated.</summary>
        public string DevSourceComb(params DevType[] types)
        {
            return string.Join(",", types.SelectMany(t => GetDeviceList(t)).Select(p => p.Value));
        }
    }
}
