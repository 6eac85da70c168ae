namespace DevOperate
{
    /// <summary>How a step of the setup guide ended.</summary>
    public enum ResultVal
    {
        Success,
        Failed
    }
}
