namespace DevOperate
{
    /// <summary>A channel attribute (CmdSignalControl): which one (send index, an AttributeP) and its mute.</summary>
    public class WhatAttributes : CmdPart
    {
        public byte SendIndex;
        public byte Mute;

        public override byte[] GetBytes()
        {
            return new byte[] { SendIndex, Mute };
        }
    }
}
