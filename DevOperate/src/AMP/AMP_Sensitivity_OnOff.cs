/*
 * Keeps the amplifier's sensitivity switches as a list and can make a deep copy of them.
 */
using System;
using System.Collections.Generic;

namespace DevOperate.AMP
{
    /// <summary>The amplifier's sensitivity switches.</summary>
    public class AMP_Sensitivity_OnOff : ICloneable
    {
        public List<AMP_Sensitivity> Sensitivity = new List<AMP_Sensitivity>();

        /// <summary>A copy whose switches can change without touching these.</summary>
        public object Clone()
        {
            AMP_Sensitivity_OnOff copy = new AMP_Sensitivity_OnOff();
            // Each entry is rebuilt field by field because AMP_Sensitivity is a class: adding the
            // same instances would let edits to the copy change this list.
            foreach (AMP_Sensitivity s in Sensitivity)
                copy.Sensitivity.Add(new AMP_Sensitivity { Name = s.Name, Param_Index = s.Param_Index, AmpChannel = s.AmpChannel, AD_Channel = s.AD_Channel, Sensitivity = s.Sensitivity });
            return copy;
        }
    }
}
