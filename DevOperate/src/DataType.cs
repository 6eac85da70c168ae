namespace DevOperate
{
    /// <summary>What DataAccess.GetDefdefine looks up: a device or one of its presets.</summary>
    public enum DataType
    {
        DevDefine,
        PresentDefine
    }
}
