namespace DevOperate
{
    /// <summary>One of the groups a device knows.</summary>
    public class DeviceGroup
    {
        public int GroupId;
        public string GroupName;
    }
}
