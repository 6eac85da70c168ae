namespace DevOperate
{
    /// <summary>The input mode of a channel, as its "In.Mode" parameter holds it.</summary>
    public enum EIN_MODE
    {
        DIGITAL,
        AE,
        AES3,
        DE
    }
}
