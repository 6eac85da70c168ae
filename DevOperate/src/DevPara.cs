using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>
    /// The device's set points as the AGC page reads them: setpt[0] is the current device's and each
    /// member a step down them; a value at the end is the parameter of the device's data (DevMess)
    /// whose key is the path of names, e.g. setpt[0].AGC.Packet.Ch1.AGCGainMax is
    /// "agc.packet.ch1.agcgainmax".
    /// </summary>
    public class DevPara
    {
        private static readonly DevPara instance = new DevPara(null, "");
        private readonly DevMess mess;
        private readonly string path;

        private DevPara(DevMess mess, string path)
        {
            this.mess = mess;
            this.path = path;
        }

        public static DevPara GetInstance()
        {
            return instance;
        }

        /// <summary>The set points: [0] the current device's, null while there is none.</summary>
        public DevPara[] setpt
        {
            get
            {
                DevMess cur = DevDataOpr.Instance.CurDevMess;
                return new[] { cur == null ? null : new DevPara(cur, "") };
            }
        }

        public DevPara AGC { get { return Down("agc"); } }
        /// <summary>The inputs' AGC values, each channel's under its name (as AGC.SetValue keeps them: "input.input_channel0.thrd").</summary>
        public DevPara Input { get { return Down("input"); } }
        public AGCChannel Input_Channel0 { get { return new AGCChannel(mess, path + "input_channel0."); } }
        public AGCChannel Input_Channel1 { get { return new AGCChannel(mess, path + "input_channel1."); } }
        public AGCChannel Input_Channel2 { get { return new AGCChannel(mess, path + "input_channel2."); } }
        public AGCChannel Input_Channel3 { get { return new AGCChannel(mess, path + "input_channel3."); } }
        public DevPara Mixer { get { return Down("mixer"); } }
        public DevPara Packet { get { return Down("packet"); } }
        public DevPara MugeChannel { get { return Down("mugechannel"); } }
        public DevPara Ch1 { get { return Ch(1); } }
        public DevPara Ch2 { get { return Ch(2); } }
        public DevPara Ch3 { get { return Ch(3); } }
        public DevPara Ch4 { get { return Ch(4); } }

        /// <summary>Channel n, from 1.</summary>
        public DevPara Ch(int n)
        {
            return Down("ch" + n);
        }

        /// <summary>The AGC's mode (0: its times and ratio scaled), a channel's greatest gain (0: its AGC off), whether the mixer merges channels.</summary>
        public Param ModeAGC { get { return Value("modeagc"); } }
        public Param AGCGainMax { get { return Value("agcgainmax"); } }
        public Param En { get { return Value("en"); } }

        private DevPara Down(string name)
        {
            return new DevPara(mess, path + name + ".");
        }

        private Param Value(string name)
        {
            return mess.GetParam(path + name);
        }

        /// <summary>
        /// A channel's AGC values as the AGC page reads them, by their names (AGC.CurvePacket,
        /// AGC.HighPacket, AGCBypass): a threshold's Value is its level, the others' Value.value what
        /// the device keeps.
        /// </summary>
        public class AGCChannel
        {
            public Level Thrd, VolHighThrd_Value;
            public Word AGC_Attack, AGC_Release, AGC_Ratio, AGCBypass;

            public AGCChannel(DevMess mess, string path)
            {
                Thrd = new Level((int)mess.GetParam(path + "thrd").Value);
                VolHighThrd_Value = new Level((int)mess.GetParam(path + "volhighthrd_value").Value);
                AGC_Attack = new Word(mess.GetParam(path + "agc_attack").Value);
                AGC_Release = new Word(mess.GetParam(path + "agc_release").Value);
                AGC_Ratio = new Word(mess.GetParam(path + "agc_ratio").Value);
                AGCBypass = new Word(mess.GetParam(path + "agcbypass").Value);
            }
        }

        public class Level
        {
            public Level(double value) { Value = value; }
            public double Value { get; private set; }
        }

        public class Word
        {
            public Word(uint value) { Value = new Raw { value = value }; }
            public Raw Value;
        }

        public class Raw
        {
            public uint value;
        }
    }
}
