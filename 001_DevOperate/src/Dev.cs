namespace DevOperate
{
    /// <summary>A device as its data (Mess) is reached from DevRelatedInfo.Dev.</summary>
    public class Dev
    {
        public DevMess Mess;
    }
}
