namespace DevOperate
{
    /// <summary>The attributes of a channel a command sets (CmdSignalControl's send index).</summary>
    public enum AttributeP
    {
        Mute = 1
    }
}
