namespace WpfApp.Res
{
    /// <summary>The texts of the connection and channel-copy dialogs.</summary>
    public class ConnectRes : ResTable<ConnectRes>
    {
        public string CantCopyLock { get { return Text(); } }
        public string ConnectionSuccess { get { return Text(); } }
        public string ConnectionSuccess2 { get { return Text(); } }
        public string Disconnect { get { return Text(); } }
        public string EditorFrequent { get { return Text(); } }
        public string NetworkSet { get { return Text(); } }
        public string SendCode1 { get { return Text(); } }
        public string SendCode2 { get { return Text(); } }
        public string Tips { get { return Text(); } }
    }
}
