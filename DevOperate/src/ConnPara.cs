namespace DevOperate
{
    /// <summary>How a device is reached (Device.Searchlink, Device.Hostlink).</summary>
    public class ConnPara
    {
    }
}
