namespace DevOperate
{
    /// <summary>
    /// A command's connector: what it is for (Type: a ConnectorStatus, ConType or AudioType), the
    /// source, the operation, the channel it works on, the operation's type and the source it takes.
    /// </summary>
    public class Connector : CmdPart
    {
        public byte Type;
        public byte Source;
        public byte Operate;
        public byte OperateCh;
        public byte OperateType;
        public byte BySource;

        public Connector()
        {
        }

        public Connector(byte type, byte source = 0)
        {
            Type = type;
            Source = source;
        }

        public override byte[] GetBytes()
        {
            return new byte[] { Type, Source, Operate, OperateCh, OperateType, BySource };
        }
    }
}
