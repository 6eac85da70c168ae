namespace DevOperate
{
    /// <summary>
    /// One field of a bit-coded parameter: BitCount bits from StartBit of its 32-bit value (bit 0
    /// the lowest). RuleName names the field ("01", "10", ...).
    /// </summary>
    public class BitcRodeRules
    {
        public string RuleName;
        public int StartBit;
        public int BitCount = 1;

        /// <summary>The field's bits, in place.</summary>
        public uint Mask
        {
            get { return (BitCount >= 32 ? uint.MaxValue : (1u << BitCount) - 1) << StartBit; }
        }
    }
}
