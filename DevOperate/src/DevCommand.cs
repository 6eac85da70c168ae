using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// One command of the camera, test-signal and lock dialogs: CmdSetBy builds its frame from the parts
    /// given (a missing part is sent empty), laid out as DataFrame says for these commands. The frame is
    /// not addressed yet: DevRelatedInfo.SendData sends it to a device.
    /// </summary>
    public class DevCommand
    {
        public readonly Cmd_Type Cmd;

        public DevCommand(Cmd_Type cmd)
        {
            Cmd = cmd;
        }

        /// <summary>whatsID is a set command's data, modeID a mode command's.</summary>
        public DataFrame CmdSetBy(Dev devID = null, Connector consID = null, CmdPart whatsID = null, CmdPart modeID = null)
        {
            return CmdSetBy(devID, null, consID, whatsID ?? modeID);
        }

        public DataFrame CmdSetBy(Connector con, CmdPart what = null)
        {
            return CmdSetBy(null, null, con, what);
        }

        public DataFrame CmdSetBy(Dev dev, Who who, Connector con, CmdPart what)
        {
            List<byte> data = new List<byte>((dev ?? new Dev()).GetBytes());
            data.AddRange((who ?? new Who()).GetBytes());
            data.AddRange((con ?? new Connector()).GetBytes());
            if (what != null)
                data.AddRange(what.GetBytes());
            return new DataFrame(null, (byte)Cmd, data.ToArray());
        }
    }
}
