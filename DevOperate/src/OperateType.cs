namespace DevOperate
{
    /// <summary>Whether an operation switches something off or on.</summary>
    public enum OperateType
    {
        Close,
        Open
    }
}
