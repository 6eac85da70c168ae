using System;
using System.Windows;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// The system control the AGC, AEC and AFC panels write through, as SysControl and as
    /// CGlobalVar.m_gSysControl: the current device and unit, parameter writes to a device's data, and
    /// the current device's events (DevDataOpr's), raised on the window's thread.
    /// </summary>
    public class SysControl
    {
        public event Action<string, DevRelatedInfo, DevMess> CurDeviceChanged;
        public event Action<string, DevRelatedInfo, DevMess> CurDMChanged;

        public SysControl()
        {
            DevDataOpr.Instance.CurDeviceChanged += (guid, rel, mess) => OnWindow(() => CurDeviceChanged?.Invoke(guid, rel, mess));
            DevDataOpr.Instance.CurDMChanged += (guid, rel, mess) => OnWindow(() => CurDMChanged?.Invoke(guid, rel, mess));
        }

        public static DevRelatedInfo CurrentDeviceInfo
        {
            get { return DevDataOpr.Instance.CurRelatedInfo; }
        }

        /// <summary>The guid of the unit shown: the current device's.</summary>
        public static string CurrentRoomGuid
        {
            get { return DevDataOpr.Instance.CurGuid.ToString(); }
        }

        /// <summary>The name a channel shows: its text in the language table (group Channel), else its own.</summary>
        public static string GetChannelName(string channel)
        {
            return CSysMess.CSW.getByKeyV2("Channel", channel);
        }

        /// <summary>Keeps value at key of mess and writes it to the device.</summary>
        public static void SetParam(DevMess mess, string key, long value)
        {
            mess.SetParam(new Param(key, (uint)value), true);
        }

        /// <summary>Keeps value at key of mess and writes it to the device when send and the device is powered on.</summary>
        public void SetParam(DevMess mess, string key, uint value, bool send = true, bool isPowerOn = true)
        {
            mess.SetParam(new Param(key, value), send && isPowerOn);
        }

        private static void OnWindow(Action action)
        {
            if (Application.Current != null)
                Application.Current.Dispatcher.BeginInvoke(action);
        }
    }
}
