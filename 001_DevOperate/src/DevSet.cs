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

        private static void Add(Dictionary<int, DevCommand> table, params Cmd_Type[] commands)
        {
            foreach (Cmd_Type cmd in commands)
                table[(int)cmd] = new DevCommand(cmd);
        }
    }
}
