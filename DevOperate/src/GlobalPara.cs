using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>Settings the whole program shares.</summary>
    public static class GlobalPara
    {
        /// <summary>Which line input the EQ and noise-gate dialogs show (0 or 1).</summary>
        public static int EQMode;

        /// <summary>OnLine while the current device answers.</summary>
        public static DevWorkMode WorkMode
        {
            get
            {
                DevRelatedInfo rel = DevDataOpr.Instance.CurRelatedInfo;
                return rel != null && rel.MyDevice.OnLine ? DevWorkMode.OnLine : DevWorkMode.OffLine;
            }
        }
    }
}
