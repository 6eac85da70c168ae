namespace DevOperate
{
    /// <summary>One peaking EQ band: its centre frequency (Hz), its gain there (dB) and its Q.</summary>
    public class Peq
    {
        public double Freq = 1000;
        public double Gain;
        public double Q = 1;
    }
}
