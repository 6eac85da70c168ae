using DevOperate.Section;

namespace DevOperate.AMP
{
    /// <summary>A new line threshold switch setting.</summary>
    public class AmpLineThresholdSwitch
    {
        public Amplifier Amplifier;

        public AmpLineThresholdSwitch(Amplifier amplifier)
        {
            Amplifier = amplifier;
        }
    }
}
