namespace DevOperate
{
    /// <summary>A camera's status as a device reports it; the camera dialog reads nothing of it.</summary>
    public class ProCameraStatusRead
    {
    }
}
