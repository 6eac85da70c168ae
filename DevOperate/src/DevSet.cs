using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// The settings of the devices the dialogs work with: the command tables (DevCmdMng, by CmdType),
    /// the ports and control protocols a tracking camera is reached by, and the current device's
    /// conference type.
    /// </summary>
    public class DevSet
    {
        public readonly CmdMng[] DevCmdMng = { new CmdMng(), new CmdMng(), new CmdMng(), new CmdMng() };
        public readonly List<string> ListPort = new List<string> { "RS232", "RS485" };
        public readonly List<string> ListPro = new List<string> { "VISCA", "PELCO-D", "PELCO-P" };

        public DevSet()
        {
            Add(DevCmdMng[(int)CmdType.SetCmd].SetCmdSet, Cmd_Type.CamPrefix, Cmd_Type.CamMotion, Cmd_Type.CamZoom, Cmd_Type.CamFocus, Cmd_Type.CamIris,
                Cmd_Type.CamArrayPara, Cmd_Type.SourceIn_Out, Cmd_Type.ChannelMute, Cmd_Type.SignalControl, Cmd_Type.SetHundredOtherSet);
            Add(DevCmdMng[(int)CmdType.QryCmd].QryCmdSet, Cmd_Type.GetCamPrefix, Cmd_Type.GetHundredOtherSet);
            Add(DevCmdMng[(int)CmdType.ModeCmd].ModeCmdSet, Cmd_Type.SendSaveInfo, Cmd_Type.ChangeMode);
            Add(DevCmdMng[(int)CmdType.AppCmd].AppCmdSet, Cmd_Type.SendPressLock, Cmd_Type.SendLock);
        }

        /// <summary>The current device's conference type: the work mode it reported (a ConferenceType).</summary>
        public byte ConferenceType
        {
            get { return Params.DevCurInfo.ModeBase.Mode; }
        }

        // camera and PC preset dialogs
        /// <summary>The current device.</summary>
        public static DevRelatedInfo GetRelated()
        {
            return SystemData.Instance.CurrentDev;
        }

        /// <summary>The channel of the current device the dialogs work on (from 0).</summary>
        public static int GetChannel()
        {
            return GetRelated().Channel;
        }

        /// <summary>How many channels the current device has: its inputs (DevData._input3).</summary>
        public static int GetChannelCountByRelated()
        {
            return DevData._input3.Length;
        }

        /// <summary>The colour that marks channel (its number as text); the colours repeat.</summary>
        public static ColorName GetColor(string channel)
        {
            return (ColorName)(int.Parse(channel) % System.Enum.GetValues(typeof(ColorName)).Length);
        }

        /// <summary>Whether devices of types a and b (DevRelatedInfo.Type) are of one type.</summary>
        public static bool IsSameType(int a, int b)
        {
            return a == b;
        }

        private static void Add(Dictionary<int, DevCommand> table, params Cmd_Type[] commands)
        {
            foreach (Cmd_Type cmd in commands)
                table[(int)cmd] = new DevCommand(cmd);
        }
    }
}
