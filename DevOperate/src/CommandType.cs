namespace DevOperate
{
    /// <summary>How a device is reached: its link setting.</summary>
    public enum CommandType
    {
        UDP,
        TCP,
        Usb,
        Serial
    }
}
