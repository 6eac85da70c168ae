namespace WpfApp.Control
{
    /// <summary>
    /// The units a delay is shown in: milliseconds, or the distance sound travels in it, in metres
    /// (CM; Consts' factors work in metres) or feet. Numbered as the delay presets' unit codes
    /// (DevFactory.SetDelayPreset).
    /// </summary>
    public enum DelayUnit
    {
        MS = 0,
        CM = 1,
        FT = 2,
    }
}
