using System.Collections.Generic;
using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>The devices as the connection, camera, channel-copy and preset dialogs read them: those DevDataOpr keeps.</summary>
    public class SystemData
    {
        public static readonly SystemData Instance = new SystemData();

        public DevRelatedInfo CurrentDev
        {
            get { return DevDataOpr.Instance.CurRelatedInfo; }
        }

        /// <summary>The current device's data.</summary>
        public DevMess CurrentModel
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }

        /// <summary>Every device kept, in the order they were added.</summary>
        public List<DevRelatedInfo> HavedImportDev
        {
            get { return DevDataOpr.Instance.Devices; }
        }
    }
}
