namespace DevOperate
{
    /// <summary>What an output plays: its input, or the input-test signal.</summary>
    public enum OutPutAudioSource
    {
        Input,
        InputTest
    }
}
