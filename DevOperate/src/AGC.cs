using System;
using System.Collections.Generic;
using System.Linq;
using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>
    /// The AGC of the current device as the AGC page sets it. A value of a channel is the parameter
    /// "type.channel.name" of the device's data (e.g. "input.input_channel0.thrd"); the page sends the
    /// curve and the attack thresholds as packets (UdpSend.SendCommandSetDataAgc25 / 30), the switches
    /// go to the device at once.
    /// </summary>
    public class AGC
    {
        private static readonly AGC instance = new AGC();

        /// <summary>The values each packet carries: the curve (CmdAgc25) and the attack thresholds (CmdAgc30).</summary>
        public static readonly string[] CurvePacket = { "Thrd", "AGC_Attack", "AGC_Release", "AGC_Ratio" };
        public static readonly string[] HighPacket = { "VolHighThrd_Value" };

        /// <summary>
        /// What the page shows besides its channels' values (type + "."): the AGC and mixer values and
        /// its panels': the AGC panel's channel and switches (a10c, a20c), the AEC routing (e10a1,
        /// e11a1, b21b1), the AFC of its channel a1011 (95 to 97) and the reverb.
        /// </summary>
        public static readonly string[] Shown = { "agc.", "mixer.", "a10c", "a20c", "e10a1", "e11a1", "b21b1", "a10119", "reverb." };

        /// <summary>Whether the page is showing the device's values (Show), which writes nothing.</summary>
        private bool showing;

        public static AGC Instance()
        {
            return instance;
        }

        /// <summary>
        /// Keeps value as name of the channel of type of the current device, and writes it to the
        /// device when send; result is "True", or "False" while there is no device or no channel
        /// (none chosen yet) or the page is showing the device's values (Show).
        /// </summary>
        public void SetValue(uint value, string name, string type, string channel, bool send, out string result)
        {
            DevMess mess = DevDataOpr.Instance.CurDevMess;
            result = (mess != null && channel != "" && !showing).ToString();
            if (result == "True")
                mess.SetParam(new Param((type + "." + channel + "." + name).ToLowerInvariant(), value), send);
        }

        /// <summary>Runs show, which shows the device's values on the page: the values its controls set meanwhile are neither kept nor written.</summary>
        public void Show(Action show)
        {
            showing = true;
            try
            {
                show();
            }
            finally
            {
                showing = false;
            }
        }

        /// <summary>Asks mess's device for what the page of channels (of type type) shows (Shown), and for the channels' links.</summary>
        public void ReadShown(DevMess mess, string type, string[] channels)
        {
            foreach (string part in new[] { type.ToLowerInvariant() + "." }.Concat(Shown))
                mess.ReadParam(part, DataFrame.CmdReadParams);
            mess.ReadLinkInfo(channels);
        }

        /// <summary>The target threshold.</summary>
        public void SetThrd(int value, string type, string channel, out string result)
        {
            SetValue((uint)value, "Thrd", type, channel, false, out result);
        }

        /// <summary>The attack threshold.</summary>
        public void SetVolHighThrd(int value, string type, string channel, out string result)
        {
            SetValue((uint)value, "VolHighThrd_Value", type, channel, false, out result);
        }

        /// <summary>Switches the channel's AGC on or off: its bypass (0: on).</summary>
        public void SetInHPFEnable(bool on, string type, string channel, out string result)
        {
            SetValue(on ? 0u : 1u, "AGCBypass", type, channel, true, out result);
        }

        /// <summary>The bypass of a channel of module pre ("AGC": the inputs', "AGCMixer": the mixer's).</summary>
        public void SetAGCressBypass(string pre, uint val, string channel, out string msg)
        {
            SetValue(val, "AGCBypass", pre, channel, true, out msg);
        }

        /// <summary>The channels in channel's link group (DevMess.LinkKey) on the current device; resCode stays as it is.</summary>
        public string[] GetLinkChannel(string channel, ref string resCode)
        {
            DevMess mess = DevDataOpr.Instance.CurDevMess;
            uint group = mess == null ? 0 : mess.GetParam(DevMess.LinkKey(channel)).Value;
            if (group == 0)
                return new string[0];
            return Linked(mess).Where(c => !string.Equals(c, channel, StringComparison.OrdinalIgnoreCase)
                && mess.GetParam(DevMess.LinkKey(c)).Value == group).ToArray();
        }

        /// <summary>The link groups of the current device's channels that module (the page's part) works on, each its channels joined with ','.</summary>
        public void GetChanLinks(string module, out string[] chans)
        {
            DevMess mess = DevDataOpr.Instance.CurDevMess;
            chans = mess == null ? new string[0] : mess.GetLinkInfo(Linked(mess).ToArray());
        }

        /// <summary>The channels of mess that are in a link group.</summary>
        private static IEnumerable<string> Linked(DevMess mess)
        {
            return mess.FindAsList("_link$").Where(p => p.Value != 0).Select(p => p.Key.Substring(0, p.Key.Length - "_Link".Length));
        }

        /// <summary>The packet of mess's values named names, each DevMess.ParamData (CmdAgc25, CmdAgc30).</summary>
        public static byte[] Packet(DevMess mess, string[] names)
        {
            List<byte> data = new List<byte>();
            foreach (Param p in mess.FindAsList(@"\.(" + string.Join("|", names) + ")$"))
                data.AddRange(DevMess.ParamData(p.Key, p.Value));
            return data.ToArray();
        }

        /// <summary>The parameters of a packet.</summary>
        public static List<Param> ParsePacket(byte[] data)
        {
            List<Param> parameters = new List<Param>();
            for (int pos = 0; pos < data.Length; pos += data[pos] + 5)
                parameters.Add(DevMess.ParseParamData(UdpSend.GetByteData(data, pos, data[pos] + 5)));
            return parameters;
        }
    }
}
