namespace DevOperate
{
    /// <summary>Names of the gain parameters (Param.Name), and the navigation path of a channel's input gain (Param.Navigate).</summary>
    public static class ManuParamName
    {
        public const string InputAudioGain = "增益";
        public const string OutputAudioGain = "输出增益";
        public const string InAudioGainCHAN = "IV/增益";
    }
}
