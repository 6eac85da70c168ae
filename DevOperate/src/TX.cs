namespace DevOperate
{
    /// <summary>The input (talker) side's blocks, as numbered in DataFrame.CmdSetAudioPara.</summary>
    public static class TX
    {
        public const byte AL = 0;
    }
}
