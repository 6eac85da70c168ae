namespace AppCore
{
    /// <summary>The tags CAppLog files its entries under.</summary>
    public static class LogTags
    {
        public const string MainGain = "MainGain";
    }
}
