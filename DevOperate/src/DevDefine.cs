namespace DevOperate
{
    /// <summary>What a device is (DataAccess.GetDefdefine): its type (DevRelatedInfo.Type).</summary>
    public class DevDefine
    {
        public int Type;
    }
}
