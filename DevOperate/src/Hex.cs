using System;

namespace DevOperate
{
    public static class Hex
    {
        /// <summary>The bytes hex text writes ("1A2B" gives 0x1A, 0x2B; "" gives none).</summary>
        public static byte[] RetBytes(string hex)
        {
            return Convert.FromHexString(hex ?? "");
        }
    }
}
