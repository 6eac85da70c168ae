namespace DevOperate
{
    /// <summary>The AVB state of a device's channels, which decides whether their delays may be edited.</summary>
    public enum ChannelStatus
    {
        NONE,
        AVB_ON,
        AVB_OFF,
        AVB_OPEN,
        AVB_BYPASS,
        AVB_AL_START,
        AVB_AL_STOP,
    }
}
