namespace DevOperate
{
    /// <summary>
    /// The sections of a device's data that DevMess.Val opens: DEV its link state, DM its alignment
    /// state, DAT its input channels' delays; a section's part is section.Val(part).
    /// </summary>
    public static class DA
    {
        public const string DEV = "dev";
        public const string DM = "dm";
        public const string DAT = "dat";

        public static string Val(this string section, string part)
        {
            return section + "." + part;
        }
    }
}
