namespace DevOperate
{
    /// <summary>The kinds of command, each with its table in DevSet.DevCmdMng.</summary>
    public enum CmdType
    {
        SetCmd,
        QryCmd,
        ModeCmd,
        AppCmd
    }
}
