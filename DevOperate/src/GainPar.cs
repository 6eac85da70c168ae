using System;
using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>A gain to set: Gain (dB) of the channel Id on the parameter whose navigation path is Navi.</summary>
    public class GainPar
    {
        public double Gain;
        public string Navi;
        public int Id;

        /// <summary>
        /// The task's messages: the parameter (a definition in DevMess.Pdlst) written with the gain in
        /// its low byte (dB, two's complement) and the channel in the byte above; none without the parameter.
        /// </summary>
        public List<string> ToPar()
        {
            List<string> par = new List<string>();
            Param p = DevMess.Pdlst.Find(d => d.Navigate == Navi);
            if (p != null)
                par.Add(BitOperation.WriteMess(p, (byte)(sbyte)Math.Round(Gain) ^ (Id << 8)));
            return par;
        }
    }
}
