namespace WpfApp.Operation
{
    /// <summary>The parameter paths of the channels the pages work on.</summary>
    public static class Consts
    {
        /// <summary>The current input channel's parameter path ("a1" + channel).</summary>
        public static string InChannel = "a100";
        /// <summary>The current output channel's parameter path ("a2" + channel).</summary>
        public static string OutChannel = "a200";
    }
}
