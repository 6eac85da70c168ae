namespace DevOperate
{
    /// <summary>The work mode to save (CmdSendSaveInfo): the mode and the save byte.</summary>
    public class WhatForSave : CmdPart
    {
        public byte WorkMode;
        public SaveByte SaveByte = new SaveByte();

        public override byte[] GetBytes()
        {
            return new byte[] { WorkMode, SaveByte.UseWhiteBalance };
        }
    }
}
