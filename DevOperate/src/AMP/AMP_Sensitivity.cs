namespace DevOperate.AMP
{
    /// <summary>Whether one amplifier channel (AmpChannel) follows one input (AD_Channel): Sensitivity 0x01 on, 0x00 off.</summary>
    public class AMP_Sensitivity
    {
        public string Name;
        public int Param_Index;
        public byte AmpChannel;
        public byte AD_Channel;
        public byte Sensitivity;
    }
}
