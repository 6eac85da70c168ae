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
    }
}
