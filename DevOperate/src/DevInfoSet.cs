namespace DevOperate
{
    /// <summary>The client's settings for a device: whether its info is kept on disk too (DevMess.Save).</summary>
    public class DevInfoSet
    {
        public bool EnableLocalSave;
    }
}
