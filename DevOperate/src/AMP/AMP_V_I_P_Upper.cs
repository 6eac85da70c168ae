using System;

namespace DevOperate.AMP
{
    /// <summary>The upper limits of one amplifier channel (Param_Index, from 0).</summary>
    public class AMP_V_I_P_Upper : ICloneable
    {
        public int Param_Index { get; set; }
        /// <summary>The noise floor threshold.</summary>
        public double Threshold { get; set; }
        public double V { get; set; }
        public double I { get; set; }
        /// <summary>The power limit.</summary>
        public double ChannelLimit { get; set; }
        public double PathLimit { get; set; }

        public AMP_V_I_P_Upper()
        {
        }

        public AMP_V_I_P_Upper(int index)
        {
            Param_Index = index;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
