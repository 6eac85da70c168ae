namespace DevOperate
{
    /// <summary>A device's camera (DevMess.Data): its automatic switching as the device reported it.</summary>
    public class DevCameraParam
    {
        public uint AutoValve;
    }
}
