namespace DevOperate
{
    /// <summary>What a device is used as: a call (conference) unit, an amplifier or a transmitter.</summary>
    public enum DeviceType
    {
        Call,
        Amp,
        Transmit
    }
}
