using System;

namespace DevOperate
{
    /// <summary>The device itself: who it is and whether it answers.</summary>
    public class Device
    {
        public string guid = Guid.NewGuid().ToString();
        public bool OnLine;
        public DevType FactoryType;

        // device dialogs (issue 11): a virtual device, kept behind the device it was pushed to
        public uint DevType;
        public DevMess DeviceMess;
        public DevOther DeviceOther;
        public ConnPara Searchlink;
        public ConnPara Hostlink;
        public DeviceState state;
        public byte HelpId;

        // 4-source test signal (issue 11)
        /// <summary>Sends a text command (CmdText) to this device.</summary>
        public void Send(string text)
        {
            WpfApp.Operation.DevDataOpr.Instance.Send(text, guid);
        }
    }
}
