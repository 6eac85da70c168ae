namespace DevOperate
{
    /// <summary>A high or low pass filter (2nd-order Butterworth): its corner frequency (Hz).</summary>
    public class Hlpf
    {
        public double Freq;
    }
}
