using System;
using System.Collections.Generic;
using System.Threading;
using DevOperate;
using WpfApp.CommonData;
using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>
    /// The one parser of what devices send back, on every link: takes the checked frames the links
    /// queue in UdpSend.ReceiveDataList, stores what they carry in the sending device's DevMess and
    /// raises the events that pages and dialogs wait on.
    /// </summary>
    public class DataReceive
    {
        public static readonly DataReceive Instance = new DataReceive();

        // input pages
        /// <summary>The parser, as the DIF440 pages name it.</summary>
        public static DataReceive dataReceive
        {
            get { return Instance; }
        }

        /// <summary>A device reported its inputs' signal presence (now in its DevMess): its guid.</summary>
        public event Action<string> ReadSignalPresenceEvent;

        private Thread thread;
        private volatile bool running;

        /// <summary>Starts parsing on a thread of its own.</summary>
        public void Start()
        {
            if (running)
                return;
            running = true;
            thread = new Thread(() =>
            {
                while (running)
                {
                    if (!ReceiveAll())
                        Thread.Sleep(5);
                }
            }) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            running = false;
            thread?.Join();
        }

        /// <summary>Parses every queued frame; false when there was none.</summary>
        public bool ReceiveAll()
        {
            bool any = false;
            List<KeyValuePair<string, byte[]>> frames = new List<KeyValuePair<string, byte[]>>();
            lock (UdpSend.ReceiveDataList)
            {
                foreach (KeyValuePair<string, Queue<byte[]>> queue in UdpSend.ReceiveDataList)
                    while (queue.Value.Count > 0)
                        frames.Add(new KeyValuePair<string, byte[]>(queue.Key, queue.Value.Dequeue()));
            }
            foreach (KeyValuePair<string, byte[]> frame in frames)
            {
                any = true;
                Parse(frame.Key, frame.Value);
            }
            return any;
        }

        /// <summary>Parses one checked frame from the device at key.</summary>
        public void Parse(string key, byte[] frame)
        {
            DevRelatedInfo rel = DevDataOpr.Instance.FindByKey(key);
            if (rel == null)
                return;
            DataFrame f = DataFrame.Parse(key, frame);
            switch (f.Cmd)
            {
                case DataFrame.CmdSetParam:
                case DataFrame.CmdReadParam:
                {
                    DevMess mess = rel.DevMess;
                    mess.SetParam(DevMess.ParseParamData(f.Data), false);
                    // input page (FrmALInput): what changed, for its channel, handed on before a page
                    // can put back the one before (WpfApp.Form.FrmBase takes the same lock)
                    lock (rel)
                    {
                        rel.KeepChanged(mess, DevMess.ParseParamData(f.Data).Key);
                        DevDataOpr.Instance.OnDMChanged(rel);
                    }
                    break;
                }
                // device dialogs
                case DataFrame.CmdLockUnlock:
                case DataFrame.CmdComWayConfig:
                case DataFrame.CmdTestSignalOn:
                case DataFrame.CmdTestSignalOff:
                case DataFrame.CmdTestSignalIptSet:
                case DataFrame.CmdPushDevice:
                case DataFrame.CmdReadChangeCode:
                case DataFrame.CmdReadLockState:
                    ParseDeviceDialogs(key, rel, f);
                    DevDataOpr.Instance.OnDMChanged(rel);
                    break;
                // delay page
                case DataFrame.CmdSetAudioPara:
                    DevFactory.KeepAudioPara(rel.DevMess, f.Data);
                    DevDataOpr.Instance.OnDMChanged(rel);
                    break;
                case DataFrame.CmdALData:
                case DataFrame.CmdALRead:
                    ASIO.KeepALData(rel.DevMess, f.Data);
                    DevDataOpr.Instance.OnDMChanged(rel);
                    break;
                // GPIO dialog
                case DataFrame.CmdGPIOSetting:
                case DataFrame.CmdGPIOReadSetting:
                {
                    int pos = 3;
                    string table = DevIDInfo.ReadText(f.Data, ref pos);
                    lock (rel.DevMess.GPIOSettings)
                        rel.DevMess.GPIOSettings[f.Data[0] + "/" + table] = System.Text.Encoding.UTF8.GetString(f.Data, pos, f.Data.Length - pos);
                    break;
                }
                case DataFrame.CmdReadChannelNames:
                {
                    int pos = 0;
                    string kind = DevIDInfo.ReadText(f.Data, ref pos);
                    lock (rel.DevMess.ChannelNames)
                        rel.DevMess.ChannelNames[kind] = System.Text.Encoding.UTF8.GetString(f.Data, pos, f.Data.Length - pos);
                    rel.SetChannels(kind, System.Text.Encoding.UTF8.GetString(f.Data, pos, f.Data.Length - pos));
                    break;
                }
                // output pages: the levels go to the meters' table, a slot a channel
                case DataFrame.CmdLevels:
                    lock (Control.OnlyShowVU.UsbVU)
                        for (int i = 0; i < f.Data.Length / 4 && i < Control.OnlyShowVU.UsbVU.Length; i++)
                            Control.OnlyShowVU.UsbVU[i] = new float[] { BitConverter.ToSingle(f.Data, i * 4) };
                    break;
                // input pages
                case DataFrame.CmdSignalPresence:
                    rel.DevMess.SignalPresence = f.Data;
                    ReadSignalPresenceEvent?.Invoke(rel.guid.ToString());
                    break;
                // amplifier dialog: what the device applied becomes its data
                case DataFrame.CmdAmpConfig:
                    rel.DevMess.AmpUpper.VIP_Upper = DevMess.ParseAmpConfigData(f.Data);
                    DevDataOpr.Instance.OnDMChanged(rel);
                    break;
                case DataFrame.CmdAmpWorkMode:
                    rel.DevMess.AmpUpper.WorkMode = f.Data[0];
                    DevDataOpr.Instance.OnDMChanged(rel);
                    break;
                case DataFrame.CmdAmpOutMode:
                    rel.DevMess.AmpUpper.OutMode = f.Data[0];
                    DevDataOpr.Instance.OnDMChanged(rel);
                    break;
                case DataFrame.CmdAmpMagnification:
                    rel.DevMess.Magnification = BitConverter.ToSingle(f.Data, 0);
                    DevDataOpr.Instance.OnDMChanged(rel);
                    break;
                case DataFrame.CmdAmpLineThreshold:
                    rel.DevMess.AmpLineThresholdSwitch.Threshold = BitConverter.ToSingle(f.Data, 0);
                    rel.DevMess.AmpLineThresholdSwitch.ThresholdEnable = f.Data[4] == 1;
                    rel.DevMess.AmpLineThresholdSwitch.LineThresholdSwitch = f.Data[5] == 1;
                    DevDataOpr.Instance.OnDMChanged(rel);
                    break;
                // channel preset dialog: whether the preset the device now outputs is mixed in
                case DataFrame.CmdOutputPreset:
                    AppControl.Master.Of(rel).OutputSystem.PresetsStatus.Keep(f.Data);
                    break;
                // auto-mix page
                case DataFrame.CmdSetMixer:
                    ProMixer pm = ProMixer.Parse(f.Data);
                    ProMixer kept;
                    int index;
                    // an entry of the device's own numbering ("0019") whose priority changed: the
                    // notice (NTProMixer) the auto-mix page shows
                    bool notice = int.TryParse(pm.Key, System.Globalization.NumberStyles.HexNumber, null, out index)
                        && rel.DevMess.mixInfo.mMixerDevice.ProMixerList.TryGetValue(pm.Key, out kept) && kept.Priority != pm.Priority;
                    rel.DevMess.mixInfo.mMixerDevice.ProMixerList[pm.Key] = pm;
                    DevDataOpr.Instance.OnDMChanged(rel);
                    if (notice)
                        DevDataOpr.Instance.OnDMChanged(rel, new NTProMixer(rel) { Index = index, Priority = pm.Priority });
                    break;
                // AGC page: the values of the AGC packets the device applied
                case DataFrame.CmdAgc25:
                case DataFrame.CmdAgc30:
                // AGC and matrix mix pages: the values a group read found
                case DataFrame.CmdReadParams:
                    foreach (Param p in AGC.ParsePacket(f.Data))
                        rel.DevMess.SetParam(p, false);
                    DevDataOpr.Instance.OnDMChanged(rel);
                    break;
                // camera, test-signal and lock dialogs: the result comes first
                case DataFrame.CmdGetCamPrefix:
                    if (f.Data[0] == (byte)Return_ErrCode.SUCCESS)
                        rel.DevMess.CamSet = new CamSet().Trans<CamSet>(frame);
                    break;
                case DataFrame.CmdSendSaveInfo:
                case DataFrame.CmdChangeMode:
                    if (f.Data[0] == (byte)Return_ErrCode.SUCCESS)
                        rel.DevMess.ModeBase.Mode = f.Data[1];
                    break;
                case DataFrame.CmdSourceIn_Out:
                    if (f.Data[0] == (byte)Return_ErrCode.SUCCESS && f.Data[1] < rel.DevMess.InSourceChans.Length)
                        rel.DevMess.InSourceChans[f.Data[1]] = f.Data[2];
                    break;
                case DataFrame.CmdSendPressLock:
                case DataFrame.CmdSendLock:
                    rel.DevMess.DspEventInterface.OnLockAnswer(((Cmd_Type)f.Cmd).ToString(), f.Data[0]);
                    break;
                // channel copy and camera dialogs
                case DataFrame.CmdChannelCopy:
                    OnRecAck(rel.DevGuid, f.Data[0]);
                    break;
                case DataFrame.CmdCameraFunction:
                case DataFrame.CmdCameraRead:
                    DevParam.CurrentParam.Keep(f.Data);
                    ReadCameraSetEvent?.Invoke(rel.DevGuid, DevParam.CurrentParam);
                    break;
            }
            rel.OnAnswer(f.Cmd, f.Data);
        }

        // device dialogs
        /// <summary>A device (its key) answered a lock command.</summary>
        public event Action<string, DeviceLock_UnlockAck> DataReceive_UnLockAckEvents;

        private void ParseDeviceDialogs(string key, DevRelatedInfo rel, DataFrame f)
        {
            DevMess dm = rel.DevMess;
            byte[] d = f.Data;
            switch (f.Cmd)
            {
                case DataFrame.CmdLockUnlock:
                    if (d[1] != 0)
                        dm.LockState = (DevState)d[2];
                    DataReceive_UnLockAckEvents?.Invoke(key, new DeviceLock_UnlockAck { LockType = d[0], UnlockResult = d[1] });
                    break;
                case DataFrame.CmdComWayConfig:
                    dm.backNetBaudrate = BitConverter.ToUInt32(d, 0);
                    break;
                case DataFrame.CmdTestSignalOn:
                    dm.MicTest = (DevType)BitConverter.ToInt32(d, 0).GenDevSrc();
                    dm.TestSignal = (SignalType)d[4];
                    dm.TestLevel = d[5];
                    if (dm.TestSignal == SignalType.Sine)
                        dm.SineFreq = BitConverter.ToInt16(d, 6);
                    break;
                case DataFrame.CmdTestSignalOff:
                    dm.TestSignal = 0;
                    dm.MicTest = DevType.None;
                    break;
                case DataFrame.CmdTestSignalIptSet:
                    if ((DevType)d[0] == DevType.ANC)
                        dm.MainMicChannel = d[1];
                    else if ((DevType)d[0] == DevType.AI)
                        dm.StationMicChannel = d[1];
                    break;
                case DataFrame.CmdPushDevice:
                {
                    // a device pushed again replaces the one it was
                    List<Param> devices = dm.DeviceParams.GetDeviceList((DevType)d[0]);
                    string name = (DevType)d[0] + "." + d[3];
                    devices.RemoveAll(p => p.Key == name);
                    devices.Add(new Param(name, ((uint)d[0] << 24) + d[1]) { CtrlModeChannel = d[2] });
                    break;
                }
                case DataFrame.CmdReadChangeCode:
                    dm.ChangeCode = BitConverter.ToUInt32(d, 0).ToString();
                    break;
                case DataFrame.CmdReadLockState:
                    dm.LockState = (DevState)d[0];
                    break;
            }
        }

        // delay page: the receive centre's text commands ("GGain <result>")
        public static DataReceive TheDataReceiveCenter
        {
            get { return Instance; }
        }

        /// <summary>A main-gain read ended: "GGain" and its result (ASIO.SBBgetconcommandresult).</summary>
        public event Action<string, uint> ReadGGainEvents;

        /// <summary>Tells the listeners of a command's result, given as "name result".</summary>
        public void SetCommand(string command)
        {
            string[] parts = command.Split(' ');
            if (parts[0] == "GGain")
                ReadGGainEvents?.Invoke(parts[0], uint.Parse(parts[1]));
        }

        // connection, camera, channel copy and PC preset dialogs
        /// <summary>A device (its guid) acknowledged a channel copy: 0 done, else its error code (DataTimeOut.ErrTimeOut: no answer in time).</summary>
        public event Action<string, uint> RecAckEvents;
        /// <summary>A device (its guid) reported its camera functions (now in DevParam.CurrentParam).</summary>
        public event Action<string, ProCameraFunctionSet> ReadCameraSetEvent;
        /// <summary>A device's presets were read (DataAccess.GetPresent).</summary>
        public event Action<DevRelatedInfo> ReadDevFinished;

        public void OnRecAck(string guid, uint err)
        {
            RecAckEvents?.Invoke(guid, err);
        }

        public void OnReadDevFinished(DevRelatedInfo rel)
        {
            ReadDevFinished?.Invoke(rel);
        }
    }
}
