namespace DevOperate
{
    /// <summary>The test signals a device generates (0 is none).</summary>
    public enum SignalType : ushort
    {
        White = 1,
        Pink = 2,
        Sine = 3
    }
}
