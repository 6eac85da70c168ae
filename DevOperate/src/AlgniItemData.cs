namespace DevOperate
{
    /// <summary>One channel's alignment entry: its delay (ms), level and whether it is on (1) or off (0).</summary>
    public class AlgniItemData
    {
        public float dl;
        public float level;
        public byte on;
    }
}
