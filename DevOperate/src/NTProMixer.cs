namespace DevOperate
{
    /// <summary>Notice that the device changed one mixer entry's priority (Index: the entry's number).</summary>
    public class NTProMixer : DevMess
    {
        public int Index;
        public ushort Priority;

        public NTProMixer(DevRelatedInfo related) : base(related)
        {
        }
    }
}
