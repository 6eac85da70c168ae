using System;
using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// Encodes and reads a bit-coded parameter. Its message is "0x", the parameter's key and its
    /// value in eight hex digits ("0x" + "a2000" + "0000fa03"); the value's fields are its Rules.
    /// </summary>
    public static class BitOperation
    {
        /// <summary>The message that writes value to p.</summary>
        public static string WriteMess(Param p, int value)
        {
            return "0x" + p.Key + ((uint)value).ToString("x8");
        }

        /// <summary>The key and the value of a message; false when it is not one.</summary>
        public static bool ParseMess(string mess, out string key, out uint value)
        {
            key = null;
            value = 0;
            if (mess == null || mess.Length <= 10 || !mess.StartsWith("0x"))
                return false;
            key = mess.Substring(2, mess.Length - 10);
            return uint.TryParse(mess.Substring(mess.Length - 8), System.Globalization.NumberStyles.HexNumber, null, out value);
        }

        /// <summary>The message of p's value as it is; bytes becomes that value (little-endian), for the reads after it.</summary>
        public static string ReadMess(Param p, ref List<byte> bytes)
        {
            bytes = new List<byte>(BitConverter.GetBytes(p.Value));
            return WriteMess(p, (int)p.Value);
        }

        /// <summary>The field rule reads in bytes (what the last ReadMess left); 0 without a rule or bytes.</summary>
        public static int ReadBoolMess(BitcRodeRules rule, ref List<byte> bytes)
        {
            if (rule == null || bytes == null || bytes.Count < 4)
                return 0;
            uint value = BitConverter.ToUInt32(bytes.ToArray(), 0);
            return (int)((value & rule.Mask) >> rule.StartBit);
        }

        /// <summary>
        /// The message mess with p's fields set to values (values[i] for p.Rules[i]). Without values,
        /// the message of p's fields alone, as mess has them: "" when none is set.
        /// </summary>
        public static string WriteBoolMess(Param p, byte[] values, ref string mess)
        {
            string key;
            uint value;
            if (!ParseMess(mess, out key, out value))
                return "";
            uint fields = 0;
            for (int i = 0; i < p.Rules.Count; i++)
            {
                BitcRodeRules rule = p.Rules[i];
                if (values == null)
                    fields |= value & rule.Mask;
                else if (i < values.Length)
                    value = (value & ~rule.Mask) | (((uint)values[i] << rule.StartBit) & rule.Mask);
            }
            if (values == null)
            {
                if (fields == 0)
                    return "";
                value = fields;
            }
            return "0x" + key + value.ToString("x8");
        }
    }
}
