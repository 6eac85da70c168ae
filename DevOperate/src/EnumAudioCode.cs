namespace DevOperate
{
    /// <summary>The program's prompt sounds.</summary>
    public enum EnumAudioCode
    {
        Err
    }
}
