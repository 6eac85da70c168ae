namespace DevOperate
{
    /// <summary>
    /// What an input channel takes its signal from, as written to its "{Channel}Mode" parameter:
    /// the sources, then the test signals.
    /// </summary>
    public enum ProInputMode
    {
        Line,
        Mic,
        AFC,
        LVLFixed1,
        LVLFixed2,
        DanteAoIP,
        Analog,
        AES,
        SillWave,
        PinkNoise,
        WhiteNoise
    }
}
