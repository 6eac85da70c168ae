namespace DevOperate
{
    /// <summary>The work mode a conference device is in (DevMess.ModeBase.Mode).</summary>
    public enum ConferenceType
    {
        Videoconference = 1,
        DualScreenSpeaker = 2
    }
}
