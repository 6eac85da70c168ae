namespace WpfApp.Utils
{
    /// <summary>The categories of the settings (App.config keys "{category}.…").</summary>
    public static class ProxyConfig
    {
        /// <summary>The values of the channels in the lists.</summary>
        public const string CategroyOfList = "List";
    }
}
