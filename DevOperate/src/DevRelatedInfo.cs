using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>
    /// Who and where a device is, and its commands. Every command becomes a DataFrame handed to the
    /// device's link, picked by CommandMethod: UdpSend (the default), an AsyncTcpSession, or a
    /// SpecifiedDevice (USB). Answers come back through WpfApp.DataReceive, which calls OnAnswer.
    /// </summary>
    public partial class DevRelatedInfo
    {
        public Guid? guid;
        public Device MyDevice;
        public DevMess DevMess;
        /// <summary>The device's address, "ip:port" for UDP and TCP; also its key on the links.</summary>
        public string Equipment;
        public CommandType CommandMethod;
        public int UsbVendorId;
        public int UsbProductId;
        /// <summary>The kind of device, as text.</summary>
        public string explan = "";
        public string MachineMac;
        /// <summary>How long a command waits for its answer, in ms.</summary>
        public int Timeout = 2000;

        private AsyncTcpSession tcp;
        private SpecifiedDevice usb;
        private System.IO.Ports.SerialPort serial;

        /// <summary>Raised for every frame the device sends back: command code, data.</summary>
        public event Action<byte, byte[]> Answered;

        public DevRelatedInfo(string equipment, CommandType commandMethod = CommandType.UDP)
        {
            Equipment = equipment;
            CommandMethod = commandMethod;
            MyDevice = new Device();
            guid = System.Guid.Parse(MyDevice.guid);
            DevMess = new DevMess(this);
        }

        /// <summary>Opens the device's link and sends it the online test, so that it is online from its first answer; false when the link cannot be opened.</summary>
        public bool Connect()
        {
            bool open = Open();
            if (open)
                Send(DataFrame.CmdOnlineTest, new byte[0]);
            return open;
        }

        private bool Open()
        {
            switch (CommandMethod)
            {
                case CommandType.TCP:
                    string[] parts = Equipment.Split(':');
                    tcp = new AsyncTcpSession(parts[0], int.Parse(parts[1])) { passReceive = true };
                    tcp.Connect();
                    return tcp.IsConnected;
                case CommandType.Usb:
                    usb = SpecifiedDevice.FindSpecifiedDevice(UsbVendorId, UsbProductId, -1);
                    if (usb == null)
                        return false;
                    // an input report is report ID 0, then the frame, then padding
                    usb.DataRecieved += (s, e) =>
                    {
                        int len = e.data.Length > 3 ? e.data[2] | (e.data[3] << 8) : 0;
                        if (len <= e.data.Length - 1)
                        {
                            byte[] frame = UdpSend.GetByteData(e.data, 1, len);
                            if (UdpSend.IsFrameIntegrity(frame, (uint)len))
                                UdpSend.AddReceiveData(Equipment, frame);
                        }
                    };
                    return true;
                case CommandType.Serial:
                    System.IO.Ports.SerialPort port = serial = new System.IO.Ports.SerialPort(Equipment, BackUpType);
                    List<byte> pending = new List<byte>();
                    port.DataReceived += (s, e) => CutFrames(pending, port);
                    try
                    {
                        port.Open();
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    return true;
                default:
                    UdpSend.SendThreadStart();
                    // a device that leaves a command unanswered goes offline, and comes back with its next answer
                    UdpSend.SetWait(true);
                    return UdpSend.ConnectUDP(Equipment);
            }
        }

        /// <summary>Closes the device's link.</summary>
        public void Close()
        {
            if (tcp != null)
            {
                tcp.IsStop = true;
                tcp.Close();
                tcp = null;
            }
            if (usb != null)
            {
                usb.Dispose();
                usb = null;
            }
            if (serial != null)
            {
                serial.Close();
                serial = null;
            }
            UdpSend.CloseUDP(Equipment);
        }

        public void Send(byte cmd, byte[] data)
        {
            Send(new DataFrame(Equipment, cmd, data));
        }

        /// <summary>Hands a frame to the device's link.</summary>
        public void Send(DataFrame frame)
        {
            switch (CommandMethod)
            {
                case CommandType.TCP:
                    // the online test goes through the session's keep-alive, which reconnects a broken link
                    if (tcp != null && frame.Cmd == DataFrame.CmdOnlineTest)
                        tcp.Send();
                    else if (tcp != null)
                        tcp.Send(frame.ToBytes());
                    break;
                case CommandType.Usb:
                    if (usb != null)
                        usb.SendData(frame.ToBytes());
                    break;
                case CommandType.Serial:
                    if (serial != null)
                    {
                        byte[] bytes = frame.ToBytes();
                        serial.Write(bytes, 0, bytes.Length);
                    }
                    break;
                default:
                    lock (UdpSend.DevFrameList)
                    {
                        if (!UdpSend.DevFrameList.ContainsKey(Equipment))
                            UdpSend.DevFrameList[Equipment] = new Queue<DataFrame>();
                        UdpSend.DevFrameList[Equipment].Enqueue(frame);
                    }
                    break;
            }
        }

        /// <summary>Called by the parser for each frame this device sends back.</summary>
        public void OnAnswer(byte cmd, byte[] data)
        {
            Answered?.Invoke(cmd, data);
        }

        /// <summary>Sends a command and waits for the device's answer of the same code; null on time-out.</summary>
        public async Task<byte[]> Request(byte cmd, byte[] data)
        {
            TaskCompletionSource<byte[]> answer = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action<byte, byte[]> onAnswer = (c, d) =>
            {
                if (c == cmd)
                    answer.TrySetResult(d);
            };
            Answered += onAnswer;
            try
            {
                Send(cmd, data);
                Task done = await Task.WhenAny(answer.Task, Task.Delay(Timeout));
                return done == answer.Task ? answer.Task.Result : null;
            }
            finally
            {
                Answered -= onAnswer;
            }
        }

        /// <summary>Reads the device's ID information, and its Type and factory type; null when the device does not answer.</summary>
        public async Task<DevIDInfo?> DevReadIDInfo(DevType factoryType)
        {
            byte[] data = await Request(DataFrame.CmdReadIDInfo, new byte[] { (byte)factoryType });
            if (data == null)
                return null;
            int pos = 0;
            DevIDInfo info = new DevIDInfo
            {
                DeviceName = DevIDInfo.ReadText(data, ref pos),
                FactoryName = DevIDInfo.ReadText(data, ref pos),
                GroupName = DevIDInfo.ReadText(data, ref pos),
                Mac = DevIDInfo.ReadText(data, ref pos)
            };
            MachineMac = info.Mac;
            Type = int.Parse(DevIDInfo.ReadText(data, ref pos));
            MyDevice.FactoryType = (DevType)int.Parse(DevIDInfo.ReadText(data, ref pos));
            DevMess.DeviceName = info.DeviceName;
            return info;
        }

        /// <summary>Writes name, factory name and group to this device.</summary>
        public void DevWriteIDInfo(Tuple<string, string, string> info)
        {
            Send(DataFrame.CmdWriteIDInfo, DevIDInfo.Text("", info.Item1, info.Item2, info.Item3));
        }

        /// <summary>Writes name, factory name and group to the device whose MAC is mac.</summary>
        public void DevWriteIDInfo(string mac, string name, string factoryName, string group)
        {
            Send(DataFrame.CmdWriteIDInfo, DevIDInfo.Text(mac, name, factoryName, group));
        }

        /// <summary>
        /// The device's current group id (255: none) and the groups it knows; 255 and an empty list
        /// when it does not answer.
        /// </summary>
        public async Task<KeyValuePair<int, List<DeviceGroup>>> DevGetDeviceGroup()
        {
            List<DeviceGroup> groups = new List<DeviceGroup>();
            byte[] data = await Request(DataFrame.CmdReadGroup, new byte[0]);
            if (data == null)
                return new KeyValuePair<int, List<DeviceGroup>>(255, groups);
            int pos = 2;
            for (int i = 0; i < data[1]; i++)
            {
                int id = data[pos++];
                groups.Add(new DeviceGroup { GroupId = id, GroupName = DevIDInfo.ReadText(data, ref pos) });
            }
            return new KeyValuePair<int, List<DeviceGroup>>(data[0], groups);
        }

        // device dialogs
        /// <summary>Where the dialogs wait for this device's acknowledgements.</summary>
        public DevPlugin Plugin = new DevPlugin();

        /// <summary>
        /// Locks (state DeviceLock) or unlocks unit (1: this device, 2: its slave) with password. The
        /// device's DeviceLock_UnlockAck reaches the dialogs through DataReceive; the result here is
        /// message applied to the unit when the device took the command, null when it refused it or
        /// did not answer.
        /// </summary>
        public async Task<string> DevLockUnlock(byte unit, uint password, DevState state, DevLockSwitch lockType, Func<string, string> message)
        {
            byte[] data = new byte[7];
            data[0] = unit;
            data[1] = (byte)state;
            data[2] = (byte)lockType;
            BitConverter.GetBytes(password).CopyTo(data, 3);
            byte[] answer = await Request(DataFrame.CmdLockUnlock, data);
            return answer != null && answer[1] != 0 ? message(unit.ToString()) : null;
        }

        /// <summary>Reads whether the device is locked; DataReceive keeps it in DevMess.LockState (as it was when the device does not answer).</summary>
        public void DevReadLockState()
        {
            Task.Run(() => Request(DataFrame.CmdReadLockState, new byte[0])).Wait();
        }

        /// <summary>Sets the baud rate of the device's communication port; DataReceive keeps what it applied in DevMess.backNetBaudrate.</summary>
        public void ComWayConfig(uint baudrate)
        {
            Send(DataFrame.CmdComWayConfig, BitConverter.GetBytes(baudrate));
        }

        /// <summary>Switches test signal type on at level, from source (device type in the top byte, channel below); freq is the sine's frequency.</summary>
        public void DevTestSignalOn(int source, SignalType type, byte level, short freq = 0)
        {
            byte[] data = new byte[8];
            BitConverter.GetBytes(source).CopyTo(data, 0);
            data[4] = (byte)type;
            data[5] = level;
            BitConverter.GetBytes(freq).CopyTo(data, 6);
            Send(DataFrame.CmdTestSignalOn, data);
        }

        public void DevTestSignalOff()
        {
            Send(DataFrame.CmdTestSignalOff, new byte[0]);
        }

        /// <summary>Sets the input the test signal goes to: a channel of a device type.</summary>
        public void DevTestSignalIptSet(DevType device, int channel)
        {
            Send(DataFrame.CmdTestSignalIptSet, new byte[] { (byte)device, (byte)channel });
        }

        // delay page
        public DevMess Mess
        {
            get { return DevMess; }
        }

        public string Guid
        {
            get { return guid.ToString(); }
        }

        /// <summary>The device's family; in family 0 delays count whole samples.</summary>
        public int TabletFamily;

        /// <summary>A device parameter; set, it is written to the device when it differs from what is kept.</summary>
        public uint this[string key]
        {
            get { return DevMess.GetParam(key).Value; }
            set
            {
                if (DevMess.GetParam(key).Value != value)
                    DevMess.SetParam(new Param(key, value), true);
            }
        }

        /// <summary>A switch among the device's parameters, set by hand (the page that sets it).</summary>
        public bool this[string key, object hand]
        {
            get { return this[key] != 0; }
            set { this[key] = value ? 1u : 0u; }
        }

        // centre-control dialog
        /// <summary>
        /// Builds a centre-control frame (head, type, control, values, end: see DataFrame.CmdCenterControl),
        /// hands it to the device to pass on and returns it.
        /// </summary>
        public byte[] DevCenterControl(byte[] head, ushort type, ushort control, IEnumerable<uint> values)
        {
            List<byte> frame = new List<byte>(head);
            frame.AddRange(BitConverter.GetBytes(type));
            frame.AddRange(BitConverter.GetBytes(control));
            foreach (uint value in values)
                frame.AddRange(BitConverter.GetBytes((ushort)value));
            frame.Add(DataFrame.CheckSum(frame.ToArray(), frame.Count));
            Send(DataFrame.CmdCenterControl, frame.ToArray());
            return frame.ToArray();
        }

        // input pages
        /// <summary>
        /// The names the device goes by in its processing (IQAudio), which begin the names of its
        /// features ("{name}_{channel}_Phase"): the device's own name, once it is known.
        /// </summary>
        public List<string> NameInIQAudio
        {
            get
            {
                List<string> names = new List<string>();
                if (!string.IsNullOrEmpty(DevMess.DeviceName))
                    names.Add(DevMess.DeviceName);
                return names;
            }
        }

        // camera, test-signal and lock dialogs
        /// <summary>Sends frames built by DevCommand.CmdSetBy to this device, one after the other; false when its link is not open.</summary>
        public bool SendData(params DataFrame[] frames)
        {
            foreach (DataFrame frame in frames)
                Send(frame.Cmd, frame.Data);
            switch (CommandMethod)
            {
                case CommandType.TCP:
                    return tcp != null;
                case CommandType.Usb:
                    return usb != null;
                default:
                    return true;
            }
        }

        /// <summary>Tells the device its configuration changed, so that it takes its work mode up again (CmdChangeMode).</summary>
        public void SendConfigInterrupt()
        {
            SendData(Params.DevSet.DevCmdMng[(int)CmdType.ModeCmd].ModeCmdSet[(int)Cmd_Type.ChangeMode].CmdSetBy());
        }

        /// <summary>Whether the device's panel is locked by this client (DevMess.LockStatus).</summary>
        public bool hasAppLock
        {
            get { return DevMess.LockStatus; }
        }

        // output pages
        /// <summary>The device's id ("Virtual..." for a device that is not there), what it is used as (a DeviceType, as a number) and how its channels are laid out.</summary>
        public string Id = "";
        public int Type;
        public DevPattern DevPattern;
        /// <summary>The names of its input and output channels, and of the channels its output page shows.</summary>
        public string[] Input = new string[0];
        public string[] Output = new string[0];
        public string[] ChannelSum = new string[0];

        /// <summary>Takes the names of the device's channels of kind ("Input" or "Output") from its report, "name:value,...".</summary>
        public void SetChannels(string kind, string names)
        {
            string[] chans = Array.ConvertAll(names.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), n => n.Split(':')[0]);
            if (kind == "Input")
            {
                Input = chans;
                // input page (FrmALInput): source 0x80 + i is the device's input i
                for (int i = 0; i < chans.Length; i++)
                    _DevChanMap[0x80 + (uint)i] = chans[i];
            }
            else if (kind == "Output")
                Output = ChannelSum = chans;
        }

        /// <summary>Reads the names of the device's input and output channels (Input, Output).</summary>
        public async Task ReadChannels()
        {
            await Request(DataFrame.CmdReadChannelNames, System.Text.Encoding.ASCII.GetBytes("Input"));
            await Request(DataFrame.CmdReadChannelNames, System.Text.Encoding.ASCII.GetBytes("Output"));
        }

        /// <summary>The device's key on the links (its Equipment).</summary>
        public string Key
        {
            get { return Equipment; }
        }

        /// <summary>The device's product kind: its factory type.</summary>
        public string SKU
        {
            get { return MyDevice.FactoryType.ToString(); }
        }

        private Dev dev;

        /// <summary>The device as its data is reached (Dev.Mess is DevMess).</summary>
        public Dev Dev
        {
            get { return dev ?? (dev = new Dev { Mess = DevMess }); }
        }

        /// <summary>The kind of component the device is (a COMP_TYPE_E; 0 none).</summary>
        public int CompID;

        public string DevName
        {
            get { return DevMess.DeviceName; }
        }

        // AGC, AEC and reverb panels: two linked units, each a device kept by DevDataOpr
        private DevRelatedInfo remote;
        private DevRelatedInfo primary;

        /// <summary>This unit, and the unit it is linked with (this one while it is linked with none).</summary>
        public DevRelatedInfo Local
        {
            get { return this; }
        }

        public DevRelatedInfo Remote
        {
            get { return remote ?? this; }
            set { remote = value; }
        }

        /// <summary>The primary unit of the pair (this one while it is alone), and the other one.</summary>
        public DevRelatedInfo Primary
        {
            get { return primary ?? this; }
            set { primary = value; }
        }

        public DevRelatedInfo Secondary
        {
            get { return Primary == this ? Remote : this; }
        }

        /// <summary>Whether a remote unit is linked and answers.</summary>
        public bool RemoteValid
        {
            get { return remote != null && remote.MyDevice.OnLine; }
        }

        /// <summary>The pair's channels: this unit's inputs and outputs, the remote unit's inputs.</summary>
        public string[] LocalIn { get { return Input; } }
        public int LocalInCount { get { return LocalIn.Length; } }
        public string[] RemoteIn { get { return Remote.Input; } }
        public int RemoteInCount { get { return RemoteIn.Length; } }
        public string[] LocalOut { get { return Output; } }
        public int LocalOutCount { get { return LocalOut.Length; } }

        /// <summary>The device's link, as the reverb panel reaches it through its connection (CSysMess.CurDevConn).</summary>
        public DevRelatedInfo Rel
        {
            get { return this; }
        }

        /// <summary>The switches of module mod, by name: each the parameter "mod.name" (e.g. "reverb.eqbypass") of this device's data.</summary>
        public Dictionary<ParamName, Parameter<bool>> this[ModName mod]
        {
            get
            {
                Dictionary<ParamName, Parameter<bool>> switches = new Dictionary<ParamName, Parameter<bool>>();
                foreach (ParamName name in Enum.GetValues(typeof(ParamName)))
                    switches[name] = new Parameter<bool>(DevMess, (mod + "." + name).ToLowerInvariant());
                return switches;
            }
        }

        // input page (FrmALInput)
        /// <summary>
        /// What the device's last parameter report changed: one item whose t is the parameter's name
        /// without its channel (see DevMess.ChanKey); the channel and the value go to DevMess.device_chan
        /// and device_data.
        /// </summary>
        public List<dynamic> changed = new List<dynamic>();

        /// <summary>The channel each input source of the device feeds, by source.</summary>
        public Dictionary<uint, string> _DevChanMap = new Dictionary<uint, string>();

        /// <summary>Keeps the parameter the device reported at key (as the client first named it) in mess as the last change.</summary>
        public void KeepChanged(DevMess mess, string key)
        {
            Param p = mess.Find(key);
            int i = p.Key.IndexOf('_');
            mess.device_chan = i < 0 ? "" : p.Key.Substring(0, i);
            mess.device_data = (ushort)p.Value;
            dynamic change = new System.Dynamic.ExpandoObject();
            change.t = i < 0 ? p.Key : p.Key.Substring(i);
            changed = new List<dynamic> { change };
        }

        // connection, camera, channel copy and PC preset dialogs
        /// <summary>The address the device is reached by when its own does not answer, and the baud rate of its serial link.</summary>
        public string BackupEquipment = "";
        public int BackUpType = 115200;
        /// <summary>The channel the dialogs work on (from 0), whose presets are the current ones.</summary>
        public int Channel;

        public int CurrentPGChannel
        {
            get { return Channel; }
        }

        public string DevGuid
        {
            get { return Guid; }
        }

        /// <summary>Whether the device takes commands: it answers.</summary>
        public bool IsCommand
        {
            get { return MyDevice.OnLine; }
        }

        /// <summary>The device's presets (their ids by number in Values).</summary>
        public DevPresentParam PGDic
        {
            get { return DevMess.PresentMess; }
        }

        /// <summary>Takes the link chosen in FrmConnection: closes the one in use and opens method to equipment; false when it cannot be opened.</summary>
        public bool ChangeLink(CommandType method, string equipment)
        {
            Close();
            CommandMethod = method;
            Equipment = equipment;
            return Connect();
        }

        /// <summary>Reads what the serial port has, and queues each whole frame (DataFrame) it completes for the parser.</summary>
        private void CutFrames(List<byte> pending, System.IO.Ports.SerialPort port)
        {
            byte[] buf = new byte[port.BytesToRead];
            pending.AddRange(UdpSend.GetByteData(buf, 0, port.Read(buf, 0, buf.Length)));
            UdpSend.CutFrames(pending, Equipment);
        }
    }
}
