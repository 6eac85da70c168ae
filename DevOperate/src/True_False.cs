namespace DevOperate
{
    /// <summary>An on/off feature value as the device takes it.</summary>
    public enum True_False
    {
        False,
        True
    }
}
