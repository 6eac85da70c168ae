namespace DevOperate
{
    /// <summary>
    /// The CTRL-KEY-001 key panel (white), the model FrmVirtualDeviceManage adds as virtual devices:
    /// Device.FeatureVal is the device type it is kept as, MainChannel its main channel.
    /// </summary>
    public static class btCTRLKEY001WHT
    {
        public static readonly Feature Device = new Feature { FeatureVal = (uint)DevType.CSIO };
        public static readonly byte MainChannel = 1;
    }
}
