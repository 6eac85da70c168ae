using System;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>Hands a page (its handler) the device it works on, from those DevDataOpr keeps.</summary>
    public class HandlerMap
    {
        private static readonly HandlerMap instance = new HandlerMap();

        public static HandlerMap GetIns()
        {
            return instance;
        }

        /// <summary>The device whose guid is devID; null when there is none.</summary>
        public DevRelatedInfo GetDevHandle(object handler, string devID)
        {
            Guid id;
            return Guid.TryParse(devID, out id) ? DevDataOpr.Instance.getDevRelatedInfo(id) : null;
        }
    }
}
