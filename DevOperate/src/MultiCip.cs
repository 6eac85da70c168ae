using System.Collections.Generic;

namespace DevOperate
{
    public static class MultiCip
    {
        /// <summary>Keeps of details the devices this client may write to: those it keeps (DataAccess).</summary>
        public static void CheackAuthenType(ref List<PresentImportDev> details)
        {
            details = details.FindAll(d => DataAccess.Instance.GetDevMess(d.DevGuid) != null);
        }
    }
}
