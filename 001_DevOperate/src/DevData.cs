namespace DevOperate
{
    /// <summary>A view's hold on device data: the data of the device it shows.</summary>
    public class DevData
    {
        public DevMess CurMess;
    }
}
