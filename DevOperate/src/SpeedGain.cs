namespace DevOperate
{
    /// <summary>A tracking mic's gain threshold and the speed its camera turns at.</summary>
    public class SpeedGain
    {
        public byte Gain;
        public byte Speed;
    }
}
