using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using DevOperate.AMP;
using DevOperate.Section;

namespace DevOperate
{
    /// <summary>
    /// The amplifier of a device: its settings as last sent or answered, their commands (CmdAmp...
    /// in DataFrame) and the rules of the boxes they are typed into.
    /// </summary>
    public partial class DevMess
    {
        public AmpUpper AmpUpper { get; set; } = AmpUpper.Default();
        /// <summary>Rows the grid can go back to; empty until templates are given.</summary>
        public List<AMP_V_I_P_Upper> AmpUpperTemplates = new List<AMP_V_I_P_Upper>();
        public AMP_Sensitivity_OnOff AmpSenOnOff = new AMP_Sensitivity_OnOff();
        public Amplifier AmpLineThresholdSwitch { get; set; } = new Amplifier();
        /// <summary>How many times the summed thresholds the channel limit may reach.</summary>
        public double Magnification { get; set; } = 5;
        public byte TempStatus { get; set; } = 1;
        public byte ProtectStatus { get; set; } = 1;
        public byte MatchStatus { get; set; } = 1;
        public byte Virtual_VI { get; set; } = 1;
        public int POWER_DELAY { get; set; }
        /// <summary>The device's raw amplifier block, when it has sent one.</summary>
        public byte[] mustByte;

        private DataRefreshEvent dataRefreshEvent;
        public DataRefreshEvent DataRefreshEvent
        {
            get { return dataRefreshEvent ?? (dataRefreshEvent = new DataRefreshEvent(this)); }
        }

        public string Name
        {
            get { return DeviceName; }
        }

        /// <summary>The boxes' rules, by the Tag of the box: lowest value, highest value, whether fractions are taken.</summary>
        private static readonly Dictionary<string, Tuple<double, double, bool>> AmpInputRules = new Dictionary<string, Tuple<double, double, bool>>
        {
            { "Magnification", Tuple.Create(1.0, 20.0, true) },
            { "Threshold", Tuple.Create(0.0, 100.0, true) },
            { "ChannelLimit", Tuple.Create(0.0, 10000.0, true) },
            { "PathLimit", Tuple.Create(0.0, 10000.0, true) },
            { "LineThreshold", Tuple.Create(0.0, 100.0, true) }
        };

        /// <summary>
        /// Whether text is a value the rule tag takes; code 0 when it is, 1 when it is no number,
        /// 2 when it is out of range. A tag without a rule takes anything.
        /// </summary>
        public bool ValidInput(string tag, string text, out int code)
        {
            Tuple<double, double, bool> rule;
            double value;
            if (!AmpInputRules.TryGetValue(tag, out rule))
                code = 0;
            else if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || (!rule.Item3 && value != Math.Floor(value)))
                code = 1;
            else if (value < rule.Item1 || value > rule.Item2)
                code = 2;
            else
                code = 0;
            return code == 0;
        }

        /// <summary>
        /// Whether the typed text's fitness for rule tag equals valid: with valid false, true means
        /// the text is refused (what a PreviewTextInput handler takes as Handled).
        /// </summary>
        public bool ValidInput(string tag, TextCompositionEventArgs e, bool valid, out string msg)
        {
            msg = "";
            Tuple<double, double, bool> rule;
            bool fits = true;
            if (AmpInputRules.TryGetValue(tag, out rule))
                foreach (char c in e.Text)
                    if (!(char.IsDigit(c) || (c == '.' && rule.Item3) || (c == '-' && rule.Item1 < 0)))
                    {
                        fits = false;
                        msg = "'" + c + "' is not taken here";
                    }
            return fits == valid;
        }

        /// <summary>
        /// Whether a key may reach a box with rule tag: digits and editing keys always; the decimal
        /// point where the rule takes fractions; the minus sign where it takes values below 0, and
        /// only at an edge of the text or over the whole of it.
        /// </summary>
        public bool ValidInput(string tag, KeyEventArgs e, bool atEdge, bool allSelected, out string msg)
        {
            msg = "";
            Tuple<double, double, bool> rule;
            if (!AmpInputRules.TryGetValue(tag, out rule))
                return true;
            Key key = e.Key;
            if ((key >= Key.D0 && key <= Key.D9 && Keyboard.Modifiers == ModifierKeys.None) || (key >= Key.NumPad0 && key <= Key.NumPad9))
                return true;
            switch (key)
            {
                case Key.Back:
                case Key.Delete:
                case Key.Left:
                case Key.Right:
                case Key.Home:
                case Key.End:
                case Key.Tab:
                case Key.Enter:
                    return true;
                case Key.Decimal:
                case Key.OemPeriod:
                    if (rule.Item3)
                        return true;
                    break;
                case Key.Subtract:
                case Key.OemMinus:
                    if (rule.Item1 < 0 && (atEdge || allSelected))
                        return true;
                    break;
            }
            msg = key + " is not taken here";
            return false;
        }

        /// <summary>Sends each channel's limits, in this order.</summary>
        public void SendAmpConfigParam(List<Amplifier> amps)
        {
            RelatedInfo.Send(DataFrame.CmdAmpConfig, AmpConfigData(amps));
        }

        public void SendWorkMode(byte mode)
        {
            RelatedInfo.Send(DataFrame.CmdAmpWorkMode, new byte[] { mode });
        }

        public void SendOutMode(byte mode)
        {
            RelatedInfo.Send(DataFrame.CmdAmpOutMode, new byte[] { mode });
        }

        public void SendMagnification()
        {
            RelatedInfo.Send(DataFrame.CmdAmpMagnification, BitConverter.GetBytes((float)Magnification));
        }

        /// <summary>Sends the line threshold switch (AmpLineThresholdSwitch).</summary>
        public void SendPreParam()
        {
            Amplifier amp = AmpLineThresholdSwitch;
            byte[] data = new byte[6];
            BitConverter.GetBytes((float)amp.Threshold).CopyTo(data, 0);
            data[4] = (byte)(amp.ThresholdEnable ? 1 : 0);
            data[5] = (byte)(amp.LineThresholdSwitch ? 1 : 0);
            RelatedInfo.Send(DataFrame.CmdAmpLineThreshold, data);
        }

        public bool SendTempStatus(byte status)
        {
            return SendAmpStatus(AmpStatusTemp, status);
        }

        public bool SendProtectStatus(byte status)
        {
            return SendAmpStatus(AmpStatusProtect, status);
        }

        public bool SendMatchStatus(byte status)
        {
            return SendAmpStatus(AmpStatusMatch, status);
        }

        public bool SendVirtual_VI(byte status)
        {
            return SendAmpStatus(AmpStatusVirtualVI, status);
        }

        public const byte AmpStatusTemp = 1;
        public const byte AmpStatusProtect = 2;
        public const byte AmpStatusMatch = 3;
        public const byte AmpStatusVirtualVI = 4;

        /// <summary>Sends one status and waits for the device; true when it took the value.</summary>
        private bool SendAmpStatus(byte which, byte status)
        {
            byte[] answer = Task.Run(() => RelatedInfo.Request(DataFrame.CmdAmpStatus, new byte[] { which, status })).Result;
            return answer != null && answer.Length == 2 && answer[0] == which && answer[1] == status;
        }

        /// <summary>CmdAmpConfig data: a count, then Threshold, V, I, ChannelLimit, PathLimit of each (float, little-endian).</summary>
        public static byte[] AmpConfigData(List<Amplifier> amps)
        {
            byte[] data = new byte[1 + amps.Count * 20];
            data[0] = (byte)amps.Count;
            for (int i = 0; i < amps.Count; i++)
            {
                double[] values = { amps[i].Threshold, amps[i].V, amps[i].I, amps[i].ChannelLimit, amps[i].PathLimit };
                for (int j = 0; j < values.Length; j++)
                    BitConverter.GetBytes((float)values[j]).CopyTo(data, 1 + i * 20 + j * 4);
            }
            return data;
        }

        /// <summary>Reads CmdAmpConfig data back into a row for each channel.</summary>
        public static List<AMP_V_I_P_Upper> ParseAmpConfigData(byte[] data)
        {
            List<AMP_V_I_P_Upper> rows = new List<AMP_V_I_P_Upper>();
            for (int i = 0; i < data[0]; i++)
            {
                int pos = 1 + i * 20;
                rows.Add(new AMP_V_I_P_Upper(i)
                {
                    Threshold = BitConverter.ToSingle(data, pos),
                    V = BitConverter.ToSingle(data, pos + 4),
                    I = BitConverter.ToSingle(data, pos + 8),
                    ChannelLimit = BitConverter.ToSingle(data, pos + 12),
                    PathLimit = BitConverter.ToSingle(data, pos + 16)
                });
            }
            return rows;
        }
    }
}
