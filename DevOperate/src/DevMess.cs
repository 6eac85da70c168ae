using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>
    /// A device's data: its parameters as last written or read, and what the client keeps about it.
    /// Writes go to the device through its DevRelatedInfo; answers come back through
    /// WpfApp.DataReceive, which stores them here with SetParam(p, false).
    /// </summary>
    public partial class DevMess : System.ComponentModel.INotifyPropertyChanged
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

        public Param Find(string key)
        {
            lock (Params)
                return Params.Find(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The parameter at key, falling back to its definition's default and then to 0; its Vals
        /// hold the sub-values that are known (a kept key without any: itself). Where key itself was
        /// never set, its value is that of its first sub-value.
        /// </summary>
        public Param GetParam(string key)
        {
            Param p = GetParamWithoutDefault(key);
            if (p.IsValid())
                return p;
            Param def = Pdlst.Find(d => string.Equals(d.Key, key, StringComparison.OrdinalIgnoreCase));
            if (def != null)
                p.Value = BitConverter.ToUInt32(def.DefaVal, 0);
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
            if (known != null && p.Vals.Count == 0)
                p.Vals.Add(new Param(known.Key, known.Value));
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
                    Params.Add(new Param(readKeys.TryGetValue(p.Key, out string name) ? name : p.Key, p.Value) { Owner = this });
            }
            if (send)
                RelatedInfo.Send(DataFrame.CmdSetParam, ParamData(p.Key, p.Value));
        }

        /// <summary>The keys read (ReadParam) as the client spelled them: the device answers in lower case, its answer is kept under the client's name.</summary>
        private readonly Dictionary<string, string> readKeys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Asks the device for the value at key (with cmd CmdReadParams, for the values of every
        /// key it keeps under key); the answer lands here through DataReceive (the task ends with
        /// it; null when none came).
        /// </summary>
        public Task<byte[]> ReadParam(string key, byte cmd = DataFrame.CmdReadParam)
        {
            lock (Params)
                readKeys[key] = key;
            byte[] k = Encoding.ASCII.GetBytes(key.ToLowerInvariant());
            byte[] data = new byte[k.Length + 1];
            data[0] = (byte)k.Length;
            k.CopyTo(data, 1);
            return RelatedInfo.Request(cmd, data);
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

        // device dialogs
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
        public SignalType TestSignal
        {
            get { return testSignal; }
            set
            {
                testSignal = value;
                // the test-signal buttons show the three flags below
                foreach (string flag in new[] { nameof(WhiteNoiseTest), nameof(PinkNoiseTest), nameof(SineWaveTest) })
                    PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(flag));
            }
        }
        private SignalType testSignal;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public byte TestLevel;
        public short SineFreq = 1000;
        public DevType MicTest = DevType.None;
        public int MainMicChannel = 1;
        public int StationMicChannel = 1;
        /// <summary>The inputs switched to (DevDataOpr.eSwtichInput), first the one the 4-source test signal goes to.</summary>
        public int[] selectInput = { 1 };
        /// <summary>
        /// The admin change code the device keeps, read from it each time (DataReceive keeps the
        /// answer); as last read when it does not answer. It locks and unlocks like any password.
        /// </summary>
        public string ChangeCode
        {
            get
            {
                System.Threading.Tasks.Task.Run(() => RelatedInfo.Request(DataFrame.CmdReadChangeCode, new byte[0])).Wait();
                return changeCode;
            }
            internal set { changeCode = value; }
        }
        private string changeCode;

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

        // GPIO and centre-control dialogs
        /// <summary>The GPIO settings the device last reported: "port/table" to the setting text.</summary>
        public Dictionary<string, string> GPIOSettings = new Dictionary<string, string>();
        /// <summary>The channel names the device last reported: kind to "name:value,...".</summary>
        public Dictionary<string, string> ChannelNames = new Dictionary<string, string>();

        // input pages
        /// <summary>Whether each input has a signal, as the device last reported it (CmdSignalPresence): one byte per input, 1 for a signal.</summary>
        public byte[] SignalPresence = new byte[0];

        /// <summary>Set inside DelayScope: the time left between two feature writes, in ms.</summary>
        private int featureDelay;

        /// <summary>The device's USB product id (MainWindow.PID).</summary>
        public ushort DevicePID
        {
            get { return (ushort)RelatedInfo.UsbProductId; }
        }

        /// <summary>Whether the device is there: it answers.</summary>
        public bool IsDeviceEntity()
        {
            return device.OnLine;
        }

        /// <summary>Whether a write to the input named name needs time before the next one: a USB device does.</summary>
        public bool IfProduceLInputDelay(string name)
        {
            return RelatedInfo.CommandMethod == CommandType.Usb;
        }

        /// <summary>The parameters whose keys match the regular expression pattern (without case).</summary>
        public List<Param> FindAsList(string pattern)
        {
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            lock (Params)
                return Params.FindAll(p => regex.IsMatch(p.Key));
        }

        /// <summary>The value of the feature name (a parameter addressed by its name) as text; null when unknown.</summary>
        public string GetFeature(string name)
        {
            Param p = Find(name);
            return p == null ? null : p.Value.ToString();
        }

        /// <summary>
        /// Writes the feature name (a parameter addressed by its name, its value given as a number in
        /// text) to the device. A value the device already has is not sent again unless force.
        /// </summary>
        public void SetFeature(string name, string value, bool force = false)
        {
            uint v = uint.Parse(value);
            Param known = Find(name);
            if (!force && known != null && known.Value == v)
                return;
            SetParam(new Param(name, v), true);
            if (featureDelay > 0)
                Thread.Sleep(featureDelay);
        }

        /// <summary>Runs action, leaving delay ms after each feature it writes.</summary>
        public void DelayScope(Action action, int delay)
        {
            int outer = featureDelay;
            featureDelay = delay;
            try
            {
                action();
            }
            finally
            {
                featureDelay = outer;
            }
        }

        // auto-mix page
        private MixInfo mix;

        /// <summary>The device's automatic mixer and the parameters its page writes; made on first use.</summary>
        public MixInfo mixInfo
        {
            get { return mix ?? (mix = new MixInfo(this)); }
        }

        // DEQ page
        /// <summary>
        /// Writes band (from 0) of the dynamic EQ of the channel whose parameter path is chan
        /// (e.g. "a100"), as the parameters chan + "d" + band and then "0": frequency (Hz), "1": gain
        /// (tenths of a dB, offset by 32768), "2": Q (hundredths).
        /// </summary>
        public void SetDEQBand(string chan, int band, Peq peq)
        {
            string path = chan + "d" + band.ToString("x");
            SetParam(new Param(path + "0", (uint)peq.Freq), true);
            SetParam(new Param(path + "1", (uint)(Math.Round(peq.Gain * 10) + 32768)), true);
            SetParam(new Param(path + "2", (uint)Math.Round(peq.Q * 100)), true);
        }

        /// <summary>Band (from 0) of channel chan's dynamic EQ as this data holds it (see SetDEQBand); a value it does not hold is a new Peq's.</summary>
        public Peq GetDEQBand(string chan, int band)
        {
            string path = chan + "d" + band.ToString("x");
            Peq peq = new Peq();
            Param p = Find(path + "0");
            if (p != null)
                peq.Freq = p.Value;
            if ((p = Find(path + "1")) != null)
                peq.Gain = ((int)p.Value - 32768) / 10.0;
            if ((p = Find(path + "2")) != null)
                peq.Q = p.Value / 100.0;
            return peq;
        }

        /// <summary>Asks the device for the bands of channel chan's dynamic EQ it keeps (see SetDEQBand).</summary>
        public Task<byte[]> ReadDEQBands(string chan)
        {
            return ReadParam(chan + "d", DataFrame.CmdReadParams);
        }

        // matrix mix page
        /// <summary>
        /// The parameter of a matrix mix cell: "a4", the matrix, then the input and the output (two
        /// hex digits each); 1 mixes the input into the output.
        /// </summary>
        public static string MatrixCellKey(int matrix, int input, int output)
        {
            return "a4" + matrix.ToString("x") + input.ToString("x2") + output.ToString("x2");
        }

        public void SetMatrixCell(int matrix, int input, int output, bool on)
        {
            SetParam(new Param(MatrixCellKey(matrix, input, output), on ? 1u : 0u), true);
        }

        public bool GetMatrixCell(int matrix, int input, int output)
        {
            return GetParam(MatrixCellKey(matrix, input, output)).Level == 1;
        }

        /// <summary>Asks the device for the cells of matrix it keeps.</summary>
        public void ReadMatrix(int matrix)
        {
            ReadParam("a4" + matrix.ToString("x"), DataFrame.CmdReadParams);
        }

        // camera, test-signal and lock dialogs
        /// <summary>The camera settings the device last reported (CmdGetCamPrefix).</summary>
        public CamSet CamSet = new CamSet();
        public DeviceLock DeviceLock = new DeviceLock();
        public ModeBase ModeBase = new ModeBase();
        public SaveByte SaveByte = new SaveByte();
        public DevInfoSet Set = new DevInfoSet();
        /// <summary>Bit 0: the camera switch is on.</summary>
        public ushort SwitchAttr;
        /// <summary>
        /// The tracking mics' gains and speeds as last saved, comma-separated by mic; MicArrayGain1 to 7
        /// and MicArraySpeed1 are the values of single mics.
        /// </summary>
        public string MicArrayGain = "0";
        public string MicArrayGain1 = "0";
        public string MicArrayGain2 = "0";
        public string MicArrayGain3 = "0";
        public string MicArrayGain4 = "0";
        public string MicArrayGain5 = "0";
        public string MicArrayGain6 = "0";
        public string MicArrayGain7 = "0";
        public string MicArraySpeed = "0";
        public string MicArraySpeed1 = "0";
        /// <summary>The mic that comes first, from 1 (0: none set).</summary>
        public byte MicPriority;
        /// <summary>What the dialogs keep about the device, by name (DevInfoService).</summary>
        public readonly Dictionary<string, object> Info = new Dictionary<string, object>();
        /// <summary>The panel locks, by preset slot (the device has one).</summary>
        public readonly List<ProPresetLockParam> ProPresetLock = new List<ProPresetLockParam> { new ProPresetLockParam() };
        /// <summary>Whether the panel is locked: the device confirmed a lock that has a password.</summary>
        public bool LockStatus;
        public readonly DspEventInterface DspEventInterface = new DspEventInterface();

        /// <summary>Keeps what the dialogs keep about the device in the program's folder, DevInfo/{address}.json.</summary>
        public void Save()
        {
            string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "DevInfo");
            System.IO.Directory.CreateDirectory(dir);
            string text;
            lock (Info)
                text = Newtonsoft.Json.JsonConvert.SerializeObject(new { Info, ProPresetLock });
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, RelatedInfo.Equipment.Replace(':', '_') + ".json"), text);
        }

        /// <summary>The device's channel lock and channel preset lock, as FrmChannelLock set them (their ProtectPwd).</summary>
        public readonly ProEQLock ChannelLock = new ProEQLock();
        public readonly ChannelPreset ChannelPresetLock = new ChannelPreset();

        /// <summary>Asks the device to unlock with the lock's Password (CmdSendLock); its answer comes as DspEventInterface.DataReceive_LockEvent.</summary>
        public void SendLock(ProPresetLockParam lockParam)
        {
            SendLock(0, ProTools.FourCharTransByte(lockParam.Password), OperateType.Open);
        }

        public void SendLock(ProEQLock lockParam)
        {
            SendLock(1, LockKey(Word.Encryptor.Encrypt(lockParam.Password)), OperateType.Open);
        }

        public void SendLock(ChannelPreset preset)
        {
            SendLock(2, LockKey(Word.Encryptor.Encrypt(preset.Password)), OperateType.Open);
        }

        /// <summary>Locks the device's channel lock (channel preset lock) with the lock's ProtectPwd; the answer comes as SendLock's.</summary>
        public void Lock(ProEQLock lockParam)
        {
            SendLock(1, LockKey(lockParam.ProtectPwd), OperateType.Close);
        }

        public void Lock(ChannelPreset preset)
        {
            SendLock(2, LockKey(preset.ProtectPwd), OperateType.Close);
        }

        /// <summary>The 4 bytes the device keeps for a channel lock: the first of its protection password (Word.Encryptor's hex), so the password itself is kept nowhere.</summary>
        private static byte[] LockKey(string protectPwd)
        {
            return Convert.FromHexString(protectPwd.Substring(0, 8));
        }

        private void SendLock(byte kind, byte[] password, OperateType type)
        {
            Who who = new Who().SetByteArray(password);
            RelatedInfo.SendData(DevOperate.Params.DevSet.DevCmdMng[(int)CmdType.AppCmd].AppCmdSet[(int)Cmd_Type.SendLock].CmdSetBy(null, who, new Connector { Operate = kind, OperateType = (byte)type }, null));
        }

        /// <summary>The source routed to each of the device's 16 input source channels (from 1, 0: none), as it last answered (CmdSourceIn_Out).</summary>
        public readonly uint[] InSourceChans = new uint[16];
        /// <summary>The input shown in each of the video wall's 4 partitions (0xFF: none).</summary>
        public uint[] PartitionInputIndexs = { 0xFF, 0xFF, 0xFF, 0xFF };
        public ProSwitch ProSwitch = new ProSwitch();
        public ProMessage ProMessage = new ProMessage();
        /// <summary>The events' states the dialogs keep (ProTools.GetEventStatus), by event.</summary>
        public readonly Dictionary<short, bool> EventStatus = new Dictionary<short, bool>();
        private string[] videoWallNames;

        /// <summary>The name each input source channel shows; at first the inputs' own names.</summary>
        public string[] VideoWallNameList
        {
            get { return videoWallNames ?? (videoWallNames = GetSingleInputNames()); }
        }

        /// <summary>The names of the device's single inputs, one for each input source channel (ResSet.InCh).</summary>
        public string[] GetSingleInputNames()
        {
            string[] names = new string[InSourceChans.Length];
            for (int i = 0; i < names.Length; i++)
                names[i] = WpfApp.ResSet.GetIns().InCh((i + 1).ToString());
            return names;
        }

        /// <summary>
        /// The names of a set of the device's channels: with analog, its inputs from number from. kinds
        /// asks for further kinds of channel, of which the client knows none; so without analog the set
        /// is empty.
        /// </summary>
        public string[] GetNameBySet(bool analog, int from, params bool[] kinds)
        {
            if (!analog)
                return new string[0];
            return GetSingleInputNames().Skip(from - 1).ToArray();
        }

        // output pages
        /// <summary>What the device's flash is doing.</summary>
        public FlashOperation FlashState;
        /// <summary>The sound device of this PC that carries the device's channels, when there is one.</summary>
        public WpfApp.Operation.NAudioDevice usbDevice;
        /// <summary>The mute, phase and gain the output page last gave each channel, by channel name.</summary>
        public readonly Dictionary<string, byte> SoftMute = new Dictionary<string, byte>();
        public readonly Dictionary<string, byte> Phase = new Dictionary<string, byte>();
        public readonly Dictionary<string, byte> Gain = new Dictionary<string, byte>();

        /// <summary>Whether the device answers the client.</summary>
        public bool GetClientState()
        {
            return device.OnLine;
        }

        public void SetSoftMute(string chan, byte mute)
        {
            lock (SoftMute)
                SoftMute[chan] = mute;
        }

        public void SetPhase(string chan, byte phase)
        {
            lock (Phase)
                Phase[chan] = phase;
        }

        /// <summary>Keeps the gain of chan (at index; -1 when it names several): "ALL" gives it to every channel of the output page.</summary>
        public void SetGain(string chan, byte gain, int index)
        {
            lock (Gain)
            {
                if (chan != "ALL")
                    Gain[chan] = gain;
                else
                    foreach (string name in RelatedInfo.ChannelSum)
                        Gain[name] = gain;
            }
        }

        /// <summary>Writes the device command code (the parameter it names) with value: a number, or a code in hex text.</summary>
        public void SetCode(string code, object value)
        {
            uint v = value is string ? Convert.ToUInt32((string)value, 16) : Convert.ToUInt32(value);
            SetParam(new Param(code, v), true);
        }

        /// <summary>The parameter that holds channel chan's link group (0: not linked).</summary>
        public static string LinkKey(string chan)
        {
            return chan + "_Link";
        }

        /// <summary>Asks the device for the link groups of channels.</summary>
        public void ReadLinkInfo(string[] channels)
        {
            foreach (string chan in channels)
                ReadParam(LinkKey(chan));
        }

        /// <summary>The link groups of channels, as the device last reported them: the names of each group's channels, joined with ','.</summary>
        public string[] GetLinkInfo(string[] channels)
        {
            SortedDictionary<uint, List<string>> groups = new SortedDictionary<uint, List<string>>();
            foreach (string chan in channels)
            {
                Param p = Find(LinkKey(chan));
                if (p == null || p.Value == 0)
                    continue;
                if (!groups.ContainsKey(p.Value))
                    groups.Add(p.Value, new List<string>());
                groups[p.Value].Add(chan);
            }
            List<string> links = new List<string>();
            foreach (List<string> group in groups.Values)
                links.Add(string.Join(",", group));
            return links.ToArray();
        }

        /// <summary>Has the pages reset their controls to this device's data (raises its data changed).</summary>
        public void ResetCtr()
        {
            WpfApp.Operation.DevDataOpr.Instance.OnDMChanged(RelatedInfo);
        }

        /// <summary>Whether the device's data is there to work on: the device answers.</summary>
        public bool IsLoaded
        {
            get { return device.OnLine; }
        }

        /// <summary>Where the main level goes: 0 the device, 1 this PC's sound output.</summary>
        public int CurMainIndex;

        /// <summary>A device value in min..max as dB in bottom..top (the same place in its range).</summary>
        public static double ValTodB(double value, double min, double max, int top, int bottom)
        {
            return bottom + (value - min) * (top - bottom) / (max - min);
        }

        /// <summary>A level in dB (bottom..top) as a device value in min..max (the same place in its range).</summary>
        public static double GetValue(int db, double min, double max, int top, int bottom)
        {
            return min + (db - bottom) * (max - min) / (top - bottom);
        }

        /// <summary>Gives this PC's sound output the level db.</summary>
        public void SetRenderVol(double db)
        {
            AppHelper.SingletonProvider<AppControl.AudioOut>.CreateInstance().Gain = (float)Math.Min(1, Math.Pow(10, db / 20));
        }

        /// <summary>The parameter at address addr of the device's data of kind type ("20" + "1520").</summary>
        public static string HLKey(int type, int addr)
        {
            return type.ToString("x2") + addr.ToString("x4");
        }

        /// <summary>Writes value at address addr of the device's data of kind type.</summary>
        public void setCurDevHLData(int type, int addr, uint value)
        {
            SetParam(new Param(HLKey(type, addr), value), true);
        }

        // AEC and AFC panels
        /// <summary>The matrix section: a part of this same DevMess, as Val's sections.</summary>
        public DevMess MATRIX
        {
            get { return this; }
        }

        /// <summary>The matrix's state (parameter "matrixstate"): 0 or 1 while it works.</summary>
        public int STATE
        {
            get { return GetParam("matrixstate").Level; }
        }

        /// <summary>Which unit of its linked pair the device is: the remote one when it is not the primary.</summary>
        public Common.DevUnitType ID
        {
            get { return RelatedInfo.Primary == RelatedInfo ? Common.DevUnitType.Local : Common.DevUnitType.Remote; }
        }

        // input page (FrmALInput)
        /// <summary>The channel and the value (its low 16 bits) of the parameter the device last reported (see DevRelatedInfo.changed).</summary>
        public string device_chan = "";
        public ushort device_data;

        /// <summary>The parameter name of channel chan: the channel, '_' and the name ("1_InDsp.Digital"); a name that begins with '_' is not given a second one.</summary>
        public static string ChanKey(string chan, string name)
        {
            return chan + (name.StartsWith("_") ? "" : "_") + name;
        }

        /// <summary>The value of parameter name of channel chan; without withDefault, one never reported reads 0 rather than its default.</summary>
        public uint GetUInt(string chan, string name, bool withDefault = true)
        {
            string key = ChanKey(chan, name);
            return (withDefault ? GetParam(key) : GetParamWithoutDefault(key)).Value;
        }

        public int GetInt(string chan, string name)
        {
            return (int)GetUInt(chan, name);
        }

        /// <summary>The value of parameter name of channel chan as text: its name in the language table (group name, e.g. SampleRate 192000 is "192K"), else the number.</summary>
        public string GetStr(string chan, string name)
        {
            return new WpfApp.Operation.MultiLang().getByKeyV2(name, GetUInt(chan, name).ToString());
        }

        /// <summary>Writes value to parameter name of each of the channels chans.</summary>
        public void SetChanParam(string[] chans, string name, uint value)
        {
            foreach (string chan in chans)
                SetParam(new Param(ChanKey(chan, name), value), true);
        }

        // connection, camera, channel copy and PC preset dialogs
        /// <summary>The device's presets as this PC keeps them (DevMessData.Load), and the one in use (from 0).</summary>
        public DevPresentParam PresentMess = new DevPresentParam();
        public int CurrentChannel;
        public uint ProductNumber;

        public DevPresentParam Pd
        {
            get { return PresentMess; }
        }

        /// <summary>The parameters each preset sets, by its number.</summary>
        public Dictionary<int, Dictionary<string, uint>> PresentSendCodeDic
        {
            get { return PresentMess.Params; }
        }

        /// <summary>Which presets are there, a bit each from bit 0; a bit cleared leaves its preset out.</summary>
        public uint Presets
        {
            get
            {
                uint bits = 0;
                for (int i = 0; i < DevPresentParam.Count; i++)
                    if (PresentMess._Preset[i] > 0)
                        bits |= 1u << i;
                return bits;
            }
            set
            {
                for (int i = 0; i < DevPresentParam.Count; i++)
                    if ((value >> i & 1) == 0)
                    {
                        PresentMess._Preset[i] = 0;
                        PresentMess.PresetName[i] = null;
                    }
            }
        }

        /// <summary>The number (from 1) of the preset in use.</summary>
        public int PGPreset
        {
            get { return CurrentChannel + 1; }
        }

        public DevRelatedInfo RelatedDevice
        {
            get { return RelatedInfo; }
        }

        /// <summary>Keeps what the device has now as the preset in use and writes its presets to the PC.</summary>
        public void SaveMess()
        {
            DevMessData.Save(RelatedInfo.DevGuid, RelatedInfo.Channel, new PresentDefine { Preset = PGPreset });
        }

        /// <summary>The device's data blocks: at DataParam.COUNT its camera's (DevCameraParam).</summary>
        public List<object> Data = new List<object> { new DevCameraParam() };
    }
}
