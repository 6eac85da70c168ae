namespace DevOperate
{
    /// <summary>A device's switches: the test signal it monitors (a SourceMonitorType); signal is the test-signal switch's event (ProTools.GetEventStatus).</summary>
    public class ProSwitch
    {
        public const byte signal = 0;

        public byte MonitorType;
    }
}
