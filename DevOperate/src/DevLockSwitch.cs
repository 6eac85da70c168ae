namespace DevOperate
{
    /// <summary>How a lock command works on the device: locking its buttons, or unlocking them.</summary>
    public enum DevLockSwitch
    {
        LockButton = 1,
        Unlock = 2
    }
}
