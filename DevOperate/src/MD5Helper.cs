using System.Security.Cryptography;
using System.Text;

namespace DevOperate
{
    public static class MD5Helper
    {
        /// <summary>The MD5 of text (UTF-8) as 32 lower-case hex digits.</summary>
        public static string MD5Encrypt32(string text)
        {
            return System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
