namespace DevOperate
{
    /// <summary>The source an input channel shows (its logo), with the values of ProInputMode.</summary>
    public enum MicSource
    {
        Line,
        Mic,
        AFC,
        LVLFixed1,
        LVLFixed2,
        DanteAoIP,
        Analog,
        AES
    }
}
