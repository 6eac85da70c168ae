namespace DevOperate
{
    /// <summary>Notice that one of the device's flags changed; PropertyName names it ("Channel1", ...).</summary>
    public class FlagsPara : DevMess
    {
        public string PropertyName;

        public FlagsPara(DevRelatedInfo related) : base(related)
        {
        }
    }
}
