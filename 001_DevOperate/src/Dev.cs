using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>A command's device part: the device's key (the device lock's password), as its length and bytes.</summary>
    public class Dev : CmdPart
    {
        private byte[] key = new byte[0];

        public Dev SetByteArray(byte[] bytes)
        {
            key = bytes ?? new byte[0];
            return this;
        }

        public override byte[] GetBytes()
        {
            List<byte> data = new List<byte> { (byte)key.Length };
            data.AddRange(key);
            return data.ToArray();
        }
    }
}
