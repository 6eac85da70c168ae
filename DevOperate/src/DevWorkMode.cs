namespace DevOperate
{
    /// <summary>Whether the program works with a device that answers.</summary>
    public enum DevWorkMode
    {
        OffLine,
        OnLine
    }
}
