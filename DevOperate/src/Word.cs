using System;
using System.Security.Cryptography;
using System.Text;

namespace DevOperate
{
    /// <summary>Turns the passwords the client keeps.</summary>
    public static class Word
    {
        public static class Encryptor
        {
            /// <summary>A protection password as it is kept: its SHA-256 in hex (it is only compared, never read back).</summary>
            public static string Encrypt(string text)
            {
                return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
            }
        }
    }
}
