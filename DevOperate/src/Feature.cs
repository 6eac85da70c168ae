namespace DevOperate
{
    /// <summary>One feature of a device model: the value it stands for and the value that controls it.</summary>
    public class Feature
    {
        public object FeatureVal;
        public object CtrlVal;
    }
}
