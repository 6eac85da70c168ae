using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>A panel lock (CmdSendPressLock): whether it locks the input EDID, the output EDID and the routes, and its note.</summary>
    public class WhatPressLock : CmdPart
    {
        public bool LockInEdid;
        public bool LockOutEdid;
        public bool LockRoute;
        public string Text;

        public override byte[] GetBytes()
        {
            List<byte> data = new List<byte> { (byte)(LockInEdid ? 1 : 0), (byte)(LockOutEdid ? 1 : 0), (byte)(LockRoute ? 1 : 0) };
            data.AddRange(DevIDInfo.Text(Text));
            return data.ToArray();
        }
    }
}
