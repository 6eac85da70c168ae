using WpfApp.Operation;

namespace WpfApp.CommonData
{
    public static class IO
    {
        /// <summary>The path of the language table.</summary>
        public static string PathLanguage()
        {
            return MultiLang.TablePath;
        }
    }
}
