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

        // device dialogs (issue 11)
        /// <summary>The data of a device without a link of its own (a virtual device).</summary>
        public DevMess()
        {
        }

        /// <summary>A virtual device's kind, main channel and control-mode channel.</summary>
        public DevType key;
        public byte mainChannel;
        public byte CtrlModeChannel;
        /// <summary>Whether the device is locked, as its last accepted lock command left it.</summary>
        public DevState LockState;
        /// <summary>The baud rate of the device's back network (0: it has none) and of the local (485) port.</summary>
        public uint backNetBaudrate { get; set; }
        public uint LocalBaudrate { get; set; }
        /// <summary>The devices of the system, by kind; virtual devices pushed to this one are listed here.</summary>
        public DeviceParams DeviceParams = new DeviceParams();
        /// <summary>
        /// The test signal as the device last reported it: which one is on (0: none), its level, the
        /// sine's frequency, and the type of the device it comes from (None while off); the test
        /// input channel of each microphone kind.
        /// </summary>
        public SignalType TestSignal;
        public byte TestLevel;
        public short SineFreq = 1000;
        public DevType MicTest = DevType.None;
        public int MainMicChannel = 1;
        public int StationMicChannel = 1;

        public bool WhiteNoiseTest
        {
            get { return TestSignal == SignalType.White; }
            set { TestSignal = value ? SignalType.White : 0; }
        }

        public bool PinkNoiseTest
        {
            get { return TestSignal == SignalType.Pink; }
            set { TestSignal = value ? SignalType.Pink : 0; }
        }

        public bool SineWaveTest
        {
            get { return TestSignal == SignalType.Sine; }
            set { TestSignal = value ? SignalType.Sine : 0; }
        }
    }
}
