namespace DevOperate
{
    /// <summary>What a connector is for: camera tracking, or a query whose record the device drops once it is read.</summary>
    public enum ConnectorStatus
    {
        CamTracking = 2,
        NeedDelRecord = 3
    }
}
