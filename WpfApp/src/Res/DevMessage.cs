namespace WpfApp.Res
{
    /// <summary>The texts of the device's functions: those a channel copy takes, then their heading (DefValue, separated by ','), and the camera's switch.</summary>
    public class DevMessage : ResTable<DevMessage>
    {
        public string[] DefValue { get { return Text().Split(','); } }
        public string SelectButtonOff { get { return Text(); } }
        public string SelectButtonOn { get { return Text(); } }
    }
}
