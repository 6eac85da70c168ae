namespace DevOperate
{
    /// <summary>A camera preset's number, from 1 (0 clears).</summary>
    public class WhatCamPreset : CmdPart
    {
        public byte PrefixValue;

        public override byte[] GetBytes()
        {
            return new byte[] { PrefixValue };
        }
    }
}
