using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>The current device (DevDataOpr's) as the command dialogs reach it: its link, its data, and the devices' settings.</summary>
    public static class Params
    {
        public static readonly DevSet DevSet = new DevSet();

        public static DevRelatedInfo Device
        {
            get { return DevDataOpr.Instance.CurRelatedInfo; }
        }

        public static DevMess DevCurInfo
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }
    }
}
