using System;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.CommonData
{
    /// <summary>The devices' data, by guid, as DevDataOpr keeps them.</summary>
    public static class DevMessStore
    {
        /// <summary>The data of the device guid; null when there is no such device.</summary>
        public static DevMess GetByGuid(string guid)
        {
            Guid id;
            return Guid.TryParse(guid, out id) ? DevDataOpr.Instance.getDevMess(id) : null;
        }
    }
}
