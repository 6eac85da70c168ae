using DevOperate;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>The holders the AGC, AEC and AFC panels share: the current device, its data, its units and the system control.</summary>
    public static class CGlobalVar
    {
        public static readonly SysControl m_gSysControl = new SysControl();

        public static DevMess m_gDevMess
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }

        public static DevRelatedInfo m_gDevRelatedInfo
        {
            get { return DevDataOpr.Instance.CurRelatedInfo; }
        }

        /// <summary>The current device as its linked units' channels are read (LocalIn, RemoteIn, LocalOut).</summary>
        public static DevRelatedInfo m_gUnitInfo
        {
            get { return DevDataOpr.Instance.CurRelatedInfo; }
        }
    }
}
