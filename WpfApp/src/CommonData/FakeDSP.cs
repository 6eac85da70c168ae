/*
 * Stores float values by address (address plus offset) and reads them back as 16-bit fixed-point
 * words. Load and Read take the same lock, so they can be called from different threads. Read of
 * an address never loaded sets exeResult to -1 and returns no bytes.
 */
using System;
using System.Collections.Generic;

namespace WpfApp.CommonData
{
    /// <summary>A local image of DSP memory: the values loaded at each address.</summary>
    public class FakeDSP : ASIO.IFakeDSP
    {
        private readonly Dictionary<int, float> memory = new Dictionary<int, float>();

        public int Load(ushort address, int offset, float value)
        {
            lock (memory)
                memory[address + offset] = value;
            return 0;
        }

        public byte[] Read(uint address, ref ushort data, out int exeResult)
        {
            float value;
            lock (memory)
            {
                if (!memory.TryGetValue((int)address, out value))
                {
                    exeResult = -1;
                    return new byte[0];
                }
            }
            // Scales by 65536, rounds, and clamps to 0..65535: 0.5 gives 32768, 1.0 or more gives
            // 65535, and a negative value gives 0.
            data = (ushort)Math.Max(0, Math.Min(ushort.MaxValue, Math.Round(value * 65536)));
            exeResult = 0;
            return BitConverter.GetBytes(data);
        }
    }
}
