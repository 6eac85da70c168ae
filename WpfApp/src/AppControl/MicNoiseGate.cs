using System.Collections.Generic;
using DevOperate;

namespace AppControl
{
    /// <summary>A noise gate: whether it is on, and its threshold (dB) and hold (ms) with their ranges.</summary>
    public class MicNoiseGate
    {
        public bool NGEnabled;
        public List<NoiseGateParam> Param = new List<NoiseGateParam>
        {
            new NoiseGateParam(PRO_PARA_INDEX.MicNoiseGateThreshold, -80, 0, -60),
            new NoiseGateParam(PRO_PARA_INDEX.MicNoiseGateHold, 0, 1000, 100)
        };
    }
}
