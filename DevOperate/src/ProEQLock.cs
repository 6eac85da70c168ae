namespace DevOperate
{
    /// <summary>A channel's EQ lock: the password typed to unlock it, and the protection password kept (Word.Encryptor).</summary>
    public class ProEQLock
    {
        public string Password;
        public string ProtectPwd;
    }
}
