using System;
using System.Collections.Generic;
using System.Text;

namespace DevOperate
{
    /// <summary>
    /// A device's data: its parameters as last written or read, and what the client keeps about it.
    /// Writes go to the device through its DevRelatedInfo; answers come back through
    /// WpfApp.DataReceive, which stores them here with SetParam(p, false).
    /// </summary>
    public partial class DevMess
    {
        /// <summary>The parameter definitions (with their defaults) that every device shares.</summary>
        public static List<Param> Pdlst = new List<Param>();

        public Device device;
        public DevRelatedInfo RelatedInfo;
        public List<Param> Params = new List<Param>();
        public string DeviceName;
        public int FormWidth;
        public int FormHeight;
        public int ShowOff;

        public DevMess(DevRelatedInfo related)
        {
            RelatedInfo = related;
            device = related.MyDevice;
        }

        private Param Find(string key)
        {
            lock (Params)
                return Params.Find(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The parameter at key, falling back to its definition's default and then to 0; its Vals
        /// hold the sub-values that are known. Where key itself was never set, its value is that of
        /// its first sub-value.
        /// </summary>
        public Param GetParam(string key)
        {
            Param p = GetParamWithoutDefault(key);
            if (p.IsValid())
                return p;
            Param def = Pdlst.Find(d => string.Equals(d.Key, key, StringComparison.OrdinalIgnoreCase));
            if (def != null)
                p.Value = def.DefaVal;
            return p;
        }

        /// <summary>Like GetParam, but a key that was never set or read reads 0 and is not valid.</summary>
        public Param GetParamWithoutDefault(string key)
        {
            Param known = Find(key);
            Param p = known != null ? new Param(known.Key, known.Value) : new Param { Key = key };
            for (int i = 0; i < 16; i++)
            {
                Param sub = Find(key + i.ToString("x"));
                if (sub != null)
                    p.Vals.Add(new Param(sub.Key, sub.Value));
            }
            if (known == null && p.Vals.Count > 0)
                p = new Param(key, p.Vals[0].Value) { Vals = p.Vals };
            return p;
        }

        /// <summary>Keeps p's value and, when send is true, writes it to the device.</summary>
        public void SetParam(Param p, bool send)
        {
            lock (Params)
            {
                Param known = Find(p.Key);
                if (known != null)
                    known.Value = p.Value;
                else
                    Params.Add(new Param(p.Key, p.Value));
            }
            if (send)
                RelatedInfo.Send(DataFrame.CmdSetParam, ParamData(p.Key, p.Value));
        }

        /// <summary>Asks the device for the value at key; the answer lands here through DataReceive.</summary>
        public void ReadParam(string key)
        {
            byte[] k = Encoding.ASCII.GetBytes(key.ToLowerInvariant());
            byte[] data = new byte[k.Length + 1];
            data[0] = (byte)k.Length;
            k.CopyTo(data, 1);
            RelatedInfo.Send(DataFrame.CmdReadParam, data);
        }

        /// <summary>A parameter's frame data: key length, key (ASCII, lower case), value (little-endian).</summary>
        public static byte[] ParamData(string key, uint value)
        {
            byte[] k = Encoding.ASCII.GetBytes(key.ToLowerInvariant());
            byte[] data = new byte[k.Length + 5];
            data[0] = (byte)k.Length;
            k.CopyTo(data, 1);
            BitConverter.GetBytes(value).CopyTo(data, k.Length + 1);
            return data;
        }

        /// <summary>Reads ParamData back into a Param.</summary>
        public static Param ParseParamData(byte[] data)
        {
            int len = data[0];
            return new Param(Encoding.ASCII.GetString(data, 1, len), BitConverter.ToUInt32(data, len + 1));
        }

        // delay page: the delay blocks, the AL unit's gains and how the device works. The sections
        // the pages open with Val (DA.DEV, DA.DM, DA.DAT, the delay block) are all kept here.
        public readonly AlgniData TxAL = new AlgniData();
        public readonly AlgniData RxAL = new AlgniData();
        public readonly AlGains AL = new AlGains();
        public WorkBaseInfo WorkBaseInfo = new WorkBaseInfo();
        /// <summary>The routes the AL unit's gains make: main, each input, delay and output channel's.</summary>
        public Route.RouteInfo RouteMMess;
        public Route.RouteInfo[] RouteIGMess = new Route.RouteInfo[AlgniData.Channels];
        public Route.RouteInfo[] RouteDMess = new Route.RouteInfo[AlgniData.Channels];
        public Route.RouteInfo[] RouteOGMess = new Route.RouteInfo[AlgniData.Channels];
        /// <summary>The AL unit's DSP, the console's main DSP, and the DSP whose values load into the data fake DSP.</summary>
        public int apeDspIndex;
        public int MainDSP;
        public int HasDataDSP;
        private ValueData values;

        /// <summary>The device's state; indexed by channel, its input channels' delays.</summary>
        public ValueData val
        {
            get
            {
                lock (TxAL)
                    return values ?? (values = new ValueData { channels = TxAL });
            }
        }

        /// <summary>The input channels, by number.</summary>
        public Dictionary<short, AlgniChannel> items
        {
            get { return TxAL.items; }
        }

        /// <summary>The section at key: a part of this same DevMess.</summary>
        public DevMess Val(string key)
        {
            return this;
        }

        public byte[] CopyNotVal(byte block, byte ch)
        {
            return TxAL.CopyNotVal(block, ch);
        }
    }
}
