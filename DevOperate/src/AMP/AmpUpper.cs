using System.Collections.Generic;

namespace DevOperate.AMP
{
    /// <summary>The amplifier's settings: each channel's upper limits, its work mode and its out mode.</summary>
    public class AmpUpper
    {
        public List<AMP_V_I_P_Upper> VIP_Upper { get; set; } = new List<AMP_V_I_P_Upper>();
        public byte WorkMode { get; set; }
        public byte OutMode { get; set; }

        /// <summary>Settings with a default row for each channel.</summary>
        public static AmpUpper Default()
        {
            AmpUpper upper = new AmpUpper();
            for (int i = 0; i < AMPParam.AMP_CHANNEL; i++)
                upper.VIP_Upper.Add(new AMP_V_I_P_Upper(i));
            return upper;
        }

        public AmpUpper Clone()
        {
            AmpUpper copy = new AmpUpper { WorkMode = WorkMode, OutMode = OutMode };
            foreach (AMP_V_I_P_Upper row in VIP_Upper)
                copy.VIP_Upper.Add((AMP_V_I_P_Upper)row.Clone());
            return copy;
        }
    }
}
