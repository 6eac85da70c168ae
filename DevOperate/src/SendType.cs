namespace DevOperate
{
    /// <summary>Which way data went: to the device or from it.</summary>
    public enum SendType
    {
        Send,
        Receive
    }
}
