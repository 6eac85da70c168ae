/*
 * Holds the amplifier channel count, which sets how many rows AmpUpper.Default creates.
 */
namespace DevOperate.AMP
{
    public static class AMPParam
    {
        /// <summary>The amplifier's channels.</summary>
        public const int AMP_CHANNEL = 4;
    }
}
