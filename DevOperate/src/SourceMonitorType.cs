namespace DevOperate
{
    /// <summary>The test signal a device monitors (ProSwitch.MonitorType; 0: none).</summary>
    public enum SourceMonitorType
    {
        White = 1,
        Pink,
        Sine
    }
}
