using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>
    /// One parameter of a device: its address (Key, a path such as "a10095" written with hex digits,
    /// compared without case) and its 32-bit value. A parameter may have sub-values, the parameters
    /// whose keys add one more hex digit (key + "0" ... key + "f"); they are listed in Vals.
    /// </summary>
    public class Param
    {
        public string Key { get; set; }
        public string Name;
        /// <summary>The control that writes this parameter, for those a page finds by control name.</summary>
        public string CtrlName;
        public uint Value { get; set; }
        /// <summary>The value the device starts with, byte by byte from the lowest (for the definitions in DevMess.Pdlst).</summary>
        public byte[] DefaVal = new byte[4];
        public List<Param> Vals = new List<Param>();
        private bool valid;
        /// <summary>The value of a delay page write (its alignment entry), for DevFactory.SetAudioPara.</summary>
        public ValueData val;

        public Param()
        {
        }

        public Param(string key, uint value)
        {
            Key = key;
            Value = value;
            valid = true;
        }

        /// <summary>The value as a whole number (an on/off switch reads 0 or 1).</summary>
        public int Level
        {
            get { return (int)Value; }
        }

        /// <summary>The low 16 bits of the value.</summary>
        public int A0
        {
            get { return (int)(Value & 0xFFFF); }
        }

        /// <summary>Whether the value was set or read, rather than made up for a missing key.</summary>
        public bool IsValid()
        {
            return valid;
        }

        // input pages
        /// <summary>The device data that keeps this parameter (set for the parameters a DevMess keeps).</summary>
        public DevMess Owner;
        /// <summary>The value as a device's feature list names it, and the value's display name.</summary>
        public string FeatureVal;
        public string ValueName;

        [ThreadStatic]
        private static int actions;

        /// <summary>
        /// Writes value to the device. With a delay, the write goes delay ms later: the time the
        /// channel is given before its value changes.
        /// </summary>
        public void SetAction(uint value, int delay = 0)
        {
            Param p = new Param(Key, value);
            if (delay <= 0)
                Owner.SetParam(p, true);
            else
                Task.Delay(delay).ContinueWith(t => Owner.SetParam(p, true));
        }

        /// <summary>Runs action as one user action: IsAction() is true while it runs.</summary>
        public static void ExecAction(Action action)
        {
            actions++;
            try
            {
                action();
            }
            finally
            {
                actions--;
            }
        }

        /// <summary>Whether the code runs inside ExecAction.</summary>
        public static bool IsAction()
        {
            return actions > 0;
        }

        // output pages
        /// <summary>
        /// A step a page queues for channel name: mess is its code in hex text ("004" up, "005"
        /// down); Cmd is the channel's command code, the first of the pair ("0x04").
        /// </summary>
        public Param(string name, string mess)
        {
            Name = name;
            Mess = mess;
            Cmd = "0x" + (Convert.ToInt32(mess, 16) & ~1).ToString("x2");
        }

        public string Cmd;
        public string Mess;

        /// <summary>The output page's channels' step codes, by channel name: the up code (down is the next one).</summary>
        public static readonly Dictionary<string, int> StepCodes = new Dictionary<string, int>
        {
            { "CH0", 0x04 }, { "CH1", 0x0c }, { "CH2", 0x10 }, { "CH3", 0x20 }, { "CH4", 0x24 },
            { "CH5", 0x28 }, { "CH6", 0x2c }, { "CH7", 0x30 }, { "XLR", 0x34 },
        };

        /// <summary>The step mess (up or down, a code in hex text) as channel chan's own code.</summary>
        public static string StepCode(string chan, string mess)
        {
            return (StepCodes[chan] | Convert.ToInt32(mess, 16) & 1).ToString("x3");
        }
        /// <summary>A definition's place among the device's parameters, its navigation path ("IV/..." for inputs, "OV/..." for outputs), its help text.</summary>
        public int Addr;
        public string Navigate = "";
        public string Help;
        /// <summary>Whether the user sets it.</summary>
        public bool IsUser;
        /// <summary>The fields of a bit-coded parameter.</summary>
        public List<BitcRodeRules> Rules = new List<BitcRodeRules>();

        // reverb panel
        /// <summary>The value a control gives it; a device's parameter (one with an Owner) is written to the device at once, a page's own setting (the output page's step) only kept.</summary>
        public double tempValue
        {
            get { return temp; }
            set
            {
                temp = value;
                if (Owner != null)
                    SetAction((uint)value);
            }
        }

        private double temp;

        // camera dialog
        /// <summary>The camera function the parameter holds (DataSpecialFunctionCamera).</summary>
        public uint Index;

        // virtual devices (DevMess.DeviceParams)
        /// <summary>The control-mode channel of a virtual device pushed to the device.</summary>
        public byte CtrlModeChannel;
    }
}
