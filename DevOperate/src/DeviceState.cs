namespace DevOperate
{
    /// <summary>Whether a device is one on a link or a virtual one kept behind another device.</summary>
    public enum DeviceState
    {
        Real,
        Virtual
    }
}
