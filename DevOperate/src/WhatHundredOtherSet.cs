namespace DevOperate
{
    /// <summary>The test signal's levels (CmdSetHundredOtherSet): white, pink and sine level, sine frequency.</summary>
    public class WhatHundredOtherSet : CmdPart
    {
        public byte WhiteLevel;
        public byte PinkLevel;
        public byte SinLevel;
        public byte SinFre;

        public override byte[] GetBytes()
        {
            return new byte[] { WhiteLevel, PinkLevel, SinLevel, SinFre };
        }
    }
}
