namespace DevOperate
{
    /// <summary>
    /// One channel of a device model: BaseChannel.FeatureVal is its source (device type in the top byte,
    /// channel below; its name is in CommonBind.SourceChannelDic), ControlMode.CtrlVal its CtrlMode flags
    /// and ControlID.CtrlVal its control ID.
    /// </summary>
    public class DeviceChannel
    {
        public Feature BaseChannel;
        public Feature ControlMode;
        public Feature ControlID;
    }
}
