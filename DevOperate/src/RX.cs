namespace DevOperate
{
    /// <summary>The output (listener) side's blocks, as numbered in DataFrame.CmdSetAudioPara.</summary>
    public static class RX
    {
        public const byte AL = 1;
    }
}
