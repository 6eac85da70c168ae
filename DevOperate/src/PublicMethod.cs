using System;
using System.Globalization;

namespace DevOperate
{
    public static class PublicMethod
    {
        /// <summary>The number in s, decimal or hex with "0x"; 0 when s holds none.</summary>
        public static uint StringConvertUInt32(string s)
        {
            uint value;
            s = (s ?? "").Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return uint.TryParse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : 0;
            return uint.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
