namespace DevOperate
{
    /// <summary>A device's hold on the client: the parser that tells the dialogs of its answers.</summary>
    public class DevPlugin
    {
        public WpfApp.DataReceive ReceiveNotifyClass
        {
            get { return WpfApp.DataReceive.Instance; }
        }
    }
}
