namespace DevOperate
{
    /// <summary>Whether a device is locked; as a command, the state asked for.</summary>
    public enum DevState
    {
        DeviceUnLock,
        DeviceLock
    }
}
