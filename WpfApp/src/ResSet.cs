using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>The delay page's texts, from the group [ResSet] of the language table.</summary>
    public class ResSet
    {
        private static readonly ResSet instance = new ResSet();
        private static readonly MultiLang Lang = new MultiLang();

        public static ResSet GetIns()
        {
            return instance;
        }

        public string GetMs()
        {
            return Lang.getByKeyV2("ResSet", "Ms");
        }

        public string GetCm()
        {
            return Lang.getByKeyV2("ResSet", "Cm");
        }

        public string GetFt()
        {
            return Lang.getByKeyV2("ResSet", "Ft");
        }

        public string GetMute()
        {
            return Lang.getByKeyV2("ResSet", "Mute");
        }

        public string GetPresetRefresh()
        {
            return Lang.getByKeyV2("ResSet", "PresetRefresh");
        }

        /// <summary>The name of input channel ch.</summary>
        public string InCh(string ch)
        {
            return string.Format(Lang.getByKeyV2("ResSet", "InCh"), ch);
        }

        public string OutCh(string ch)
        {
            return string.Format(Lang.getByKeyV2("ResSet", "OutCh"), ch);
        }
    }
}
