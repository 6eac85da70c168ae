namespace DevOperate
{
    /// <summary>Whether an operation was called off.</summary>
    public enum Cancel
    {
        NO,
        YES
    }
}
