namespace DevOperate
{
    /// <summary>A device's output settings: the output (from 0) whose mute carries the test signal.</summary>
    public class ProMessage
    {
        public byte OutChMute;
    }
}
