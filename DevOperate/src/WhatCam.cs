namespace DevOperate
{
    /// <summary>Which camera a move goes to: its address in the high nibble, its port in the low one.</summary>
    public class WhatCam : CmdPart
    {
        public byte CamPortAndAddr;

        public override byte[] GetBytes()
        {
            return new byte[] { CamPortAndAddr };
        }
    }
}
