using System.Configuration;

namespace WpfApp
{
    /// <summary>The program's settings the pages read (App.config).</summary>
    public class AppConfig
    {
        private static readonly AppConfig instance = new AppConfig();

        public static AppConfig GetInstance()
        {
            return instance;
        }

        /// <summary>Whether the channels' small AGC panels follow the AGC page's channel (IsUnSync).</summary>
        public bool IsUnSync
        {
            get
            {
                bool unSync;
                return bool.TryParse(ConfigurationManager.AppSettings["IsUnSync"], out unSync) && unSync;
            }
        }
    }
}
