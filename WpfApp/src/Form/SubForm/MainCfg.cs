using System.Collections.Generic;
using System.Linq;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm
{
    /// <summary>What the GPIO and centre-control dialogs keep between them.</summary>
    public static class MainCfg
    {
        /// <summary>CmdClient.IsConnType when the GPIO dialog was opened.</summary>
        public static bool ConnTypeBeforeFrm;
        /// <summary>Whether the dialogs show each parameter's description as its tool tip.</summary>
        public static bool IsAddControl;
        public static string DelayNames;
        public static string TriggerNames;
        public static string InputChannelNames;
        public static string OutputChannelNames;
        /// <summary>The REGISTER of the centre-control row last chosen.</summary>
        public static string FrmControl_register;

        /// <summary>The texts of the language table: TYPE is the group (a dialog's class), ID the key (an element's name), COTENT the text.</summary>
        public static List<(string TYPE, string ID, string COTENT)> ShowLang
        {
            get
            {
                return MultiLang.Texts.Select(t => (t.Key.Substring(0, t.Key.IndexOf('/')), t.Key.Substring(t.Key.IndexOf('/') + 1), t.Value)).ToList();
            }
        }
    }
}
