namespace DevOperate
{
    /// <summary>A channel preset's lock: the password typed to unlock it, and the protection password kept (Word.Encryptor).</summary>
    public class ChannelPreset
    {
        public string Password;
        public string ProtectPwd;
    }
}
