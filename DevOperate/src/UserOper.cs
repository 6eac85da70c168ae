namespace DevOperate
{
    /// <summary>The user's operations that are recorded (UserOperateHelper): the dialog a button opened.</summary>
    public enum UserOper
    {
        BNT_Connect,
        BNT_ChannelCopy,
        BNT_Camar,
        BNT_PC
    }
}
