namespace DevOperate
{
    /// <summary>The events whose state the dialogs keep (ProTools.GetEventStatus); ProSwitch.signal is another.</summary>
    public enum EventName : short
    {
        InSignalTest = 1
    }
}
