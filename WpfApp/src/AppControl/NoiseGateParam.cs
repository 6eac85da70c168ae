/*
 * Holds one noise gate value, its range, and the parameter index that names it on the device.
 */
using DevOperate;

namespace AppControl
{
    /// <summary>One value of a noise gate, with its range.</summary>
    public class NoiseGateParam
    {
        public uint Index;
        public float Minimum;
        public float Maximum;
        public float Value;

        public NoiseGateParam(PRO_PARA_INDEX index, float minimum, float maximum, float value)
        {
            // Stored as uint because IXTEDORSoundEngine.Key formats it as two hex digits into the
            // parameter key.
            Index = (uint)index;
            Minimum = minimum;
            Maximum = maximum;
            Value = value;
        }
    }
}
