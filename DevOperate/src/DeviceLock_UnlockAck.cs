namespace DevOperate
{
    /// <summary>
    /// A device's answer to a lock command: the lock type (DevLockSwitch) and the result, the unit that
    /// took it (1 the device, 2 its slave) or 0 when the password was refused.
    /// </summary>
    public class DeviceLock_UnlockAck
    {
        public byte LockType;
        public byte UnlockResult;
    }
}
