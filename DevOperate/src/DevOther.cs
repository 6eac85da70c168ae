namespace DevOperate
{
    /// <summary>What else is known of a device (Device.DeviceOther).</summary>
    public class DevOther
    {
    }
}
