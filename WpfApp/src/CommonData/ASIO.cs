using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.CommonData
{
    /// <summary>
    /// The AL unit of a device's DSP: writes and reads its values (gains, mutes) through the device's
    /// link (DataFrame.CmdALData, CmdALRead), and keeps two fake DSPs, local images of DSP memory
    /// that the read values are loaded into.
    /// </summary>
    public static class ASIO
    {
        /// <summary>The AL unit's values, as numbered in DataFrame.CmdALData.</summary>
        public enum eALDeviceValues : byte
        {
            AL_MAIN_GAIN,
            AL_MAIN_GAIN_MUTE,
            AL_IN_GAIN_MUTE,
            AL_DELAY_MUTE,
            AL_OUT_GAIN_MUTE,
        }

        /// <summary>A local image of DSP memory.</summary>
        public interface IFakeDSP
        {
            /// <summary>Loads value at address + offset; 0 when loaded.</summary>
            int Load(ushort address, int offset, float value);

            /// <summary>
            /// Reads the value at address as a 16-bit fraction of 1 (0.5 reads 32768) into data, and
            /// returns its bytes; exeResult is 0, or -1 (and data unchanged) when nothing is loaded there.
            /// </summary>
            byte[] Read(uint address, ref ushort data, out int exeResult);
        }

        /// <summary>Where the main gain sits in the AL unit's DSP memory (its channel in CmdALData).</summary>
        public const ushort ALAddress = 0x0100;
        /// <summary>The result of a read the device did not answer.</summary>
        public const uint ALDSPLOADFAIL = 0xFFFFFFFF;

        private static readonly IFakeDSP fakeDSP = new FakeDSP();
        private static readonly IFakeDSP dataFakeDSP = new FakeDSP();
        private static readonly Dictionary<string, Task<byte[]>> reads = new Dictionary<string, Task<byte[]>>();

        public static IFakeDSP GetFakeDSP()
        {
            return fakeDSP;
        }

        /// <summary>The fake DSP of the DSP that holds the device's data (DevMess.HasDataDSP).</summary>
        public static IFakeDSP GetDataFakeDSP()
        {
            return dataFakeDSP;
        }

        /// <summary>The mute of a channel type ("MainGain", "Delay", "OutGain"; any other: "InGain").</summary>
        public static eALDeviceValues ALGetControl(string channelType)
        {
            switch (channelType)
            {
                case "MainGain":
                    return eALDeviceValues.AL_MAIN_GAIN_MUTE;
                case "Delay":
                    return eALDeviceValues.AL_DELAY_MUTE;
                case "OutGain":
                    return eALDeviceValues.AL_OUT_GAIN_MUTE;
                default:
                    return eALDeviceValues.AL_IN_GAIN_MUTE;
            }
        }

        public static void ALDataCommand(string guid, int dsp, int card, bool write, eALDeviceValues kind, float value)
        {
            ALDataCommand(guid, dsp, card, write, kind, 0, "", value);
        }

        public static void ALDataCommand(string guid, int dsp, int card, bool write, eALDeviceValues kind, int channel, float value)
        {
            ALDataCommand(guid, dsp, card, write, kind, channel, "", value);
        }

        /// <summary>A value of the unit that has no channel number (name: the caller's name for it).</summary>
        public static void ALDataCommand(string guid, int dsp, int card, bool write, eALDeviceValues kind, string name, float value)
        {
            ALDataCommand(guid, dsp, card, write, kind, 0, name, value);
        }

        /// <summary>
        /// Writes value (write true) or asks for the kept one (write false) at channel of the AL unit
        /// on card of DSP dsp of the device guid; the answer lands in its DevMess through DataReceive.
        /// name is the caller's name for the value and is not sent.
        /// </summary>
        public static void ALDataCommand(string guid, int dsp, int card, bool write, eALDeviceValues kind, int channel, string name, float value)
        {
            DevRelatedInfo rel = DevDataOpr.Instance.getDevRelatedInfo(System.Guid.Parse(guid));
            if (rel != null)
                rel.Send(write ? DataFrame.CmdALData : DataFrame.CmdALRead, Data(dsp, card, kind, channel, value));
        }

        /// <summary>Asks the device guid for the main gain of its DSP dsp; SBBgetconcommandresult waits for the answer.</summary>
        public static void sendcommand(string guid, int dsp)
        {
            DevRelatedInfo rel = DevDataOpr.Instance.getDevRelatedInfo(System.Guid.Parse(guid));
            if (rel == null)
                return;
            lock (reads)
                reads[guid] = Task.Run(() => rel.Request(DataFrame.CmdALRead, Data(dsp, 0, eALDeviceValues.AL_MAIN_GAIN, ALAddress, 0)));
        }

        /// <summary>
        /// Waits for the answer sendcommand asked for: the address of the value it gave (ALAddress),
        /// or ALDSPLOADFAIL when the device did not answer.
        /// </summary>
        public static uint SBBgetconcommandresult(string guid, int dsp)
        {
            Task<byte[]> read;
            lock (reads)
            {
                if (!reads.TryGetValue(guid, out read))
                    return ALDSPLOADFAIL;
                reads.Remove(guid);
            }
            return read.Result == null ? ALDSPLOADFAIL : ALAddress;
        }

        /// <summary>Keeps a CmdALData / CmdALRead answer in the AL unit's gains of m.</summary>
        public static void KeepALData(DevMess m, byte[] data)
        {
            eALDeviceValues kind = (eALDeviceValues)data[2];
            int channel = BitConverter.ToUInt16(data, 3);
            float value = BitConverter.ToSingle(data, 5);
            switch (kind)
            {
                case eALDeviceValues.AL_MAIN_GAIN:
                    m.AL.MGain.LockObject();
                    m.AL.MGain.Value = value;
                    m.AL.MGain.UnlockObject();
                    break;
                case eALDeviceValues.AL_MAIN_GAIN_MUTE:
                    m.AL.MGain.vEnable = value != 0;
                    break;
                case eALDeviceValues.AL_IN_GAIN_MUTE:
                    m.AL.InGain[channel].vEnable = value != 0;
                    break;
                case eALDeviceValues.AL_DELAY_MUTE:
                    m.AL.DGain[channel].vEnable = value != 0;
                    break;
                case eALDeviceValues.AL_OUT_GAIN_MUTE:
                    m.AL.OutGain[channel].vEnable = value != 0;
                    break;
            }
        }

        private static byte[] Data(int dsp, int card, eALDeviceValues kind, int channel, float value)
        {
            byte[] data = new byte[9];
            data[0] = (byte)dsp;
            data[1] = (byte)card;
            data[2] = (byte)kind;
            BitConverter.GetBytes((ushort)channel).CopyTo(data, 3);
            BitConverter.GetBytes(value).CopyTo(data, 5);
            return data;
        }
    }
}
