namespace DevOperate
{
    /// <summary>A device's lock: its password, in hex ("" while it has none).</summary>
    public class DeviceLock
    {
        public string Pwd = "";
    }
}
