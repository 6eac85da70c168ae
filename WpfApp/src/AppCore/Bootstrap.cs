using WpfApp.Operation;

namespace AppCore
{
    /// <summary>The program's numbered texts, from the group [Bootstrap] of the language table.</summary>
    public static class Bootstrap
    {
        private static readonly MultiLang Lang = new MultiLang();

        public static string GetString(int id)
        {
            return Lang.getByKeyV2("Bootstrap", id.ToString());
        }
    }
}
