using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>The commands of one kind (CmdType), by Cmd_Type: the table named after the kind holds them, the others stay empty.</summary>
    public class CmdMng
    {
        public readonly Dictionary<int, DevCommand> SetCmdSet = new Dictionary<int, DevCommand>();
        public readonly Dictionary<int, DevCommand> QryCmdSet = new Dictionary<int, DevCommand>();
        public readonly Dictionary<int, DevCommand> ModeCmdSet = new Dictionary<int, DevCommand>();
        public readonly Dictionary<int, DevCommand> AppCmdSet = new Dictionary<int, DevCommand>();
    }
}
