namespace DevOperate
{
    /// <summary>The levels of an input's sensitivity list that matter to mute: whether active sound detection is on.</summary>
    public enum ActiveSoundLevel
    {
        Disable,
        Enable
    }
}
