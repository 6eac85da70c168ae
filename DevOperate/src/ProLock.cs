namespace DevOperate
{
    /// <summary>What a panel lock holds (CmdSendPressLock's connector operate).</summary>
    public enum ProLock
    {
        Lock,
        Edid,
        Route,
        EdidAndRoute
    }
}
