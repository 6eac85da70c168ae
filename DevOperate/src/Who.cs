using System;

namespace DevOperate
{
    /// <summary>A command's who part: the password of whoever sends it, 4 bytes (shorter is padded with 0).</summary>
    public class Who : CmdPart
    {
        private readonly byte[] pwd = new byte[4];

        public Who SetByteArray(byte[] bytes)
        {
            Array.Clear(pwd, 0, pwd.Length);
            Array.Copy(bytes, pwd, Math.Min(bytes.Length, pwd.Length));
            return this;
        }

        public override byte[] GetBytes()
        {
            return (byte[])pwd.Clone();
        }
    }
}
