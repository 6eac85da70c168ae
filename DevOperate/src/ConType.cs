namespace DevOperate
{
    /// <summary>Where a connector's source is.</summary>
    public enum ConType
    {
        LocalPort = 1
    }
}
