using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevOperate;
using WpfApp.Operation;

namespace AppControl
{
    /// <summary>
    /// The sound engine's noise gates: gate n of a device (0-3 the lines, 4-5 the microphones) is
    /// kept in its parameters "b" + n + the PRO_PARA_INDEX of each value (two hex digits), the
    /// values as float bits; they go to the device with DevMess.SetParam.
    /// </summary>
    public class IXTEDORSoundEngine
    {
        public static readonly IXTEDORSoundEngine Instance = new IXTEDORSoundEngine();

        /// <summary>Sets the current device's gates 0, 1, ... to gates, in their order.</summary>
        public void devicesSetMicNoiseGates(List<MicNoiseGate> gates)
        {
            DevMess mess = DevDataOpr.Instance.CurDevMess;
            for (int gate = 0; gate < gates.Count; gate++)
                WriteMicNoiseGate(mess, gate, gates[gate]);
        }

        public static string Key(int gate, uint index)
        {
            return "b" + gate.ToString("x") + index.ToString("x2");
        }

        public static void WriteMicNoiseGate(DevMess mess, int gate, MicNoiseGate ng)
        {
            mess.SetParam(new Param(Key(gate, (uint)PRO_PARA_INDEX.MicNoiseGateEnable), ng.NGEnabled ? 1u : 0u), true);
            foreach (NoiseGateParam p in ng.Param)
                mess.SetParam(new Param(Key(gate, p.Index), BitConverter.SingleToUInt32Bits(p.Value)), true);
        }

        /// <summary>
        /// Asks the device for gate gate, one value after the other (a wait for an answer knows it only
        /// by its command), and puts the values it holds into ng; a device that does not answer is
        /// asked once.
        /// </summary>
        public static void ReadMicNoiseGate(DevMess mess, int gate, MicNoiseGate ng)
        {
            foreach (uint index in ng.Param.Select(p => p.Index).Prepend((uint)PRO_PARA_INDEX.MicNoiseGateEnable))
                if (Task.Run(() => mess.ReadParam(Key(gate, index))).Result == null)
                    break;
            Param enabled = mess.GetParamWithoutDefault(Key(gate, (uint)PRO_PARA_INDEX.MicNoiseGateEnable));
            if (enabled.IsValid())
                ng.NGEnabled = enabled.Value != 0;
            foreach (NoiseGateParam p in ng.Param)
            {
                Param kept = mess.GetParamWithoutDefault(Key(gate, p.Index));
                if (kept.IsValid())
                    p.Value = BitConverter.UInt32BitsToSingle(kept.Value);
            }
        }
    }
}
