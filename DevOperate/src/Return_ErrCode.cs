namespace DevOperate
{
    /// <summary>The result a device answers a command with; CMD_ERR also stands for no answer in time.</summary>
    public enum Return_ErrCode
    {
        SUCCESS = 0,
        CMD_ERR = 1
    }
}
