namespace DevOperate
{
    /// <summary>The test signal an input channel shows (its logo), with the values of ProInputMode.</summary>
    public enum HInputMode
    {
        SillWave = ProInputMode.SillWave,
        PinkNoise = ProInputMode.PinkNoise,
        WhiteNoise = ProInputMode.WhiteNoise
    }
}
