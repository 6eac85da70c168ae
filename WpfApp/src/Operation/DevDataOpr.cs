using System;
using System.Collections.Generic;
using System.Text;
using DevOperate;

namespace WpfApp.Operation
{
    /// <summary>
    /// Keeps the devices the client knows and which one is current. Every holder of "the current
    /// device" and "its data" hands out the objects kept here, and the two events below drive every
    /// page's OnDeviceChanged / OnDMChanged.
    /// </summary>
    public partial class DevDataOpr
    {
        public static readonly DevDataOpr Instance = new DevDataOpr();

        /// <summary>Kinds of device whose window size is kept.</summary>
        public enum en_Device
        {
            交换机,
            分支器
        }

        private readonly List<DevRelatedInfo> devices = new List<DevRelatedInfo>();

        public Guid CurGuid { get; private set; }

        /// <summary>The current device changed: guid, device, its data.</summary>
        public event Action<string, DevRelatedInfo, DevMess> CurDeviceChanged;
        /// <summary>The current device's data changed: guid, device, its data.</summary>
        public event Action<string, DevRelatedInfo, DevMess> CurDMChanged;

        public DevDataOpr()
        {
            UdpSend.DevOffLine += key => SetOnLine(key, false);
            UdpSend.DevReconnect += key => SetOnLine(key, true);
        }

        public DevRelatedInfo CurRelatedInfo
        {
            get { return getDevRelatedInfo(CurGuid); }
        }

        public DevMess CurDevMess
        {
            get { return CurRelatedInfo?.DevMess; }
        }

        /// <summary>Adds the device at equipment (reached by method); the first one added becomes current.</summary>
        public DevRelatedInfo AddDevice(string equipment, CommandType method = CommandType.UDP)
        {
            DevRelatedInfo rel = new DevRelatedInfo(equipment, method);
            lock (devices)
                devices.Add(rel);
            if (CurRelatedInfo == null)
                SetCurrent(rel);
            return rel;
        }

        public void SetCurrent(DevRelatedInfo rel)
        {
            CurGuid = rel.guid.Value;
            OnDeviceChanged(rel);
        }

        /// <summary>The device whose link key is key (the one added last, where a later one took its address), or null.</summary>
        public DevRelatedInfo FindByKey(string key)
        {
            lock (devices)
                return devices.FindLast(d => d.Equipment == key);
        }

        public DevRelatedInfo getDevRelatedInfo(Guid? guid)
        {
            lock (devices)
                return devices.Find(d => d.guid == guid);
        }

        public DevMess getDevMess(Guid guid)
        {
            return getDevRelatedInfo(guid)?.DevMess;
        }

        /// <summary>Called by the parser when a device's data changed; raises CurDMChanged for the current one, with mess (a notice of one change) or its data.</summary>
        public void OnDMChanged(DevRelatedInfo rel, DevMess mess = null)
        {
            if (rel.guid == CurGuid)
                CurDMChanged?.Invoke(CurGuid.ToString(), rel, mess ?? rel.DevMess);
        }

        private void SetOnLine(string key, bool online)
        {
            DevRelatedInfo rel = FindByKey(key);
            if (rel != null)
            {
                rel.MyDevice.OnLine = online;
                OnDMChanged(rel);
                // the pages act on the online state in OnDeviceChanged; a device that comes online
                // without its ID information or channel list has them read first
                if (online)
                    ReadMissing(rel);
                else
                    OnDeviceChanged(rel);
            }
        }

        /// <summary>Reads what rel's device has not told yet (its ID information, its channel list), then raises CurDeviceChanged.</summary>
        private async System.Threading.Tasks.Task ReadMissing(DevRelatedInfo rel)
        {
            try
            {
                if (rel.DevMess.DeviceName == null)
                    await rel.DevReadIDInfo(rel.MyDevice.FactoryType);
                if (rel.ChannelSum.Length == 0)
                    await rel.ReadChannels();
            }
            finally
            {
                OnDeviceChanged(rel);
            }
        }

        /// <summary>Raises CurDeviceChanged when rel is the current device.</summary>
        private void OnDeviceChanged(DevRelatedInfo rel)
        {
            if (rel.guid == CurGuid)
                CurDeviceChanged?.Invoke(CurGuid.ToString(), rel, rel.DevMess);
        }

        // input pages
        /// <summary>Sends a text command (CmdText) to the device whose guid is guid.</summary>
        public void Send(string text, string guid)
        {
            getDevRelatedInfo(Guid.Parse(guid))?.Send(DataFrame.CmdText, Encoding.ASCII.GetBytes(text));
        }

        /// <summary>The devices kept, in the order they were added.</summary>
        public List<DevRelatedInfo> Devices
        {
            get
            {
                lock (devices)
                    return new List<DevRelatedInfo>(devices);
            }
        }

        // 4-source test signal
        /// <summary>The data of each device kept, by its device's guid.</summary>
        public Dictionary<string, DevMess> DevMessMap
        {
            get
            {
                Dictionary<string, DevMess> map = new Dictionary<string, DevMess>();
                foreach (DevRelatedInfo rel in Devices)
                    map[rel.MyDevice.guid] = rel.DevMess;
                return map;
            }
        }

        /// <summary>
        /// Switches the device whose guid is guid to the plug plugInfo ({ kind, number }, e.g.
        /// { "INPUT", "2" }) and keeps it as its first selected input: the text command to send.
        /// </summary>
        public string eSwtichInput(string guid, string[] plugInfo)
        {
            DevMessMap[guid].selectInput[0] = int.Parse(plugInfo[1]);
            return $"D2>{plugInfo[0]}:!{guid},AUDIO.{plugInfo[0]},{plugInfo[1]}";
        }

        // PC preset dialog
        /// <summary>DataReceive's ReadDevFinished.</summary>
        public event Action<DevRelatedInfo> ReadDevFinished
        {
            add { DataReceive.Instance.ReadDevFinished += value; }
            remove { DataReceive.Instance.ReadDevFinished -= value; }
        }
    }
}
