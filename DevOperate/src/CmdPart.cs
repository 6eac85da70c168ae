namespace DevOperate
{
    /// <summary>A part of a command's frame (DevCommand.CmdSetBy): the device part, who, the connector, or what the command carries.</summary>
    public abstract class CmdPart
    {
        public abstract byte[] GetBytes();
    }
}
