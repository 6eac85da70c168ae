using System;

namespace DevOperate
{
    /// <summary>The device itself: who it is and whether it answers.</summary>
    public class Device
    {
        public string guid = Guid.NewGuid().ToString();
        public bool OnLine;
        public DevType FactoryType;

        // device dialogs: a virtual device, kept behind the device it was pushed to
        public uint DevType;
        public DevMess DeviceMess;
        public DevOther DeviceOther;
        public ConnPara Searchlink;
        public ConnPara Hostlink;
        public DeviceState state;
        public byte HelpId;

        // 4-source test signal
        /// <summary>Sends a text command (CmdText) to this device.</summary>
        public void Send(string text)
        {
            WpfApp.Operation.DevDataOpr.Instance.Send(text, guid);
        }

        // PC preset dialog
        /// <summary>The current device.</summary>
        public static Device Instance
        {
            get { return WpfApp.Operation.DevDataOpr.Instance.CurRelatedInfo?.MyDevice; }
        }

        private DevRelatedInfo Related
        {
            get { return WpfApp.Operation.DevDataOpr.Instance.Devices.Find(r => r.MyDevice == this); }
        }

        /// <summary>The name of this device's preset at index (from 0), of the kind of name kind.</summary>
        public string GetPresetName(int index, DataHelper.eParam kind)
        {
            return Related.DevMess.PresentMess.PresetName[index];
        }

        /// <summary>Keeps presets as the flags of this device's presets and writes them to the PC as those of channel.</summary>
        public void SaveCurrentChannel(int channel, uint[] presets)
        {
            Related.DevMess.PresentMess._Preset = presets;
            DevMessData.Write(Related, channel);
        }

        /// <summary>Keeps names as the names of this device's presets and writes them to the PC as those of channel.</summary>
        public void SaveArrayPresetName(int channel, string[] names)
        {
            Related.DevMess.PresentMess.PresetName = names;
            DevMessData.Write(Related, channel);
        }
    }
}
