using DevOperate;
using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>What the pages share: the current device's data and the user's rights.</summary>
    public static class Global
    {
        /// <summary>The current device's data (DevDataOpr's); null while there is no device.</summary>
        public static DevMess ms
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }

        /// <summary>The rights of the user; a simple user may not change settings.</summary>
        public static PrivateWordsMode PWMode = PrivateWordsMode.Administrators;
    }
}
