namespace WpfApp.Operation
{
    /// <summary>The parameter paths of the channels the pages work on, and the delay units' factors.</summary>
    public static class Consts
    {
        /// <summary>The current input channel's parameter path ("a1" + channel).</summary>
        public static string InChannel = "a100";
        /// <summary>The current output channel's parameter path ("a2" + channel).</summary>
        public static string OutChannel = "a200";

        // delay page: a delay (ms) times MS_TO_METRE times Sound_Mesure is the distance sound
        // travels in it, in metres; metres divided by FT_TO_METRE are feet.
        /// <summary>Seconds in a millisecond.</summary>
        public const double MS_TO_METRE = 0.001;
        /// <summary>The speed of sound in air at 20 °C, in metres a second.</summary>
        public const double Sound_Mesure = 343;
        /// <summary>Metres in a foot.</summary>
        public const double FT_TO_METRE = 0.3048;

        // output pages: the names of a channel strip's slider settings, its range (dB), the highest
        // gain, how long slider moves are gathered before they go out (ms), the input strips' name
        // and the suffixes of the output channels' titles (after OutChannel)
        public const string MessLow = "Low";
        public const string MessMax = "Max";
        public const string MessChan = "Chan";
        public const string MessStep = "Step";
        public static double SliderMininumLevel = -80;
        public static double SliderMaximumLevel = 12;
        public static double MaxGainValue = 12;
        public static double UpdateTimeInterval = 100;
        public const string InputChannel = "InputChannel";
        public const string OutChannel0 = "0";
        public const string OutChannel1 = "1";
        public const string OutChannel2 = "2";
        public const string OutChannel3 = "3";
        public const string OutChannel4 = "4";
        public const string OutChannel5 = "5";
        public const string OutChannel6 = "6";
        public const string OutChannel7 = "7";
    }
}
