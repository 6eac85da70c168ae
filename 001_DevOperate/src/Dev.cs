namespace DevOperate
{
    /// <summary>A device as its data (Mess) is reached from DevRelatedInfo.Dev.</summary>
    public class Dev
    {
        public DevMess Mess;

        /// <summary>The current device's data, as the lock dialog reads its change code.</summary>
        public static DevMess DevModel
        {
            get { return WpfApp.Operation.DevDataOpr.Instance.CurDevMess; }
        }
    }
}
