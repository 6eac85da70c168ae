using System.Collections.Generic;
using System.Text;

namespace DevOperate
{
    /// <summary>A device's ID information, as the device keeps it.</summary>
    public struct DevIDInfo
    {
        public string DeviceName;
        public string FactoryName;
        public string GroupName;
        public string Mac;

        /// <summary>Frame data of strings: each its UTF-8 length in one byte, then its bytes.</summary>
        public static byte[] Text(params string[] items)
        {
            List<byte> data = new List<byte>();
            foreach (string item in items)
            {
                byte[] b = Encoding.UTF8.GetBytes(item ?? "");
                data.Add((byte)b.Length);
                data.AddRange(b);
            }
            return data.ToArray();
        }

        /// <summary>Reads one string of Text data at pos, moving pos past it.</summary>
        public static string ReadText(byte[] data, ref int pos)
        {
            int len = data[pos];
            string s = Encoding.UTF8.GetString(data, pos + 1, len);
            pos += len + 1;
            return s;
        }
    }
}
