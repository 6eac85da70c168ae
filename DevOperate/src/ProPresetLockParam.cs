namespace DevOperate
{
    /// <summary>
    /// A panel lock: what it locks, its note and its password (Pwd as sent, 4 bytes; Password as typed
    /// to unlock). Model names the command whose answer confirms it.
    /// </summary>
    public class ProPresetLockParam
    {
        public bool InputEdidLock;
        public bool OutputEdidLock;
        public bool RouteLock;
        public string Text = "";
        public byte[] Pwd = new byte[4];
        public string Password;

        public string Model
        {
            get { return Cmd_Type.SendPressLock.ToString(); }
        }
    }
}
