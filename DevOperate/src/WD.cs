namespace DevOperate
{
    /// <summary>The delay block's section (DA.DEV.Val(DEVWD_DELAY)) and its two switches, kept as device parameters.</summary>
    public static class WD
    {
        public const string DEVWD_DELAY = "delay";
        /// <summary>Automatic delay on (1) or off (0).</summary>
        public const string AODLYEN = "aodlyen";
        /// <summary>The delay block bypassed (1) or not (0).</summary>
        public const string DEVWD_BYPASS = "bypass";
    }
}
