using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>What the pages share: which device is current, as DevDataOpr keeps it.</summary>
    public class GlobalInfos
    {
        private static readonly GlobalInfos instance = new GlobalInfos();

        public static GlobalInfos GetIns()
        {
            return instance;
        }

        /// <summary>The current device's guid.</summary>
        public string CurrentDev
        {
            get { return DevDataOpr.Instance.CurGuid.ToString(); }
        }
    }
}
