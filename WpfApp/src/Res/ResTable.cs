using System.Runtime.CompilerServices;
using WpfApp.Operation;

namespace WpfApp.Res
{
    /// <summary>
    /// A table of texts: the group of the language table (MultiLang) named after the table's class,
    /// a property a text, named as its key. CurrentRes is the table in the language in use.
    /// </summary>
    public class ResTable<T> where T : ResTable<T>, new()
    {
        public static readonly T Instance = new T();

        private static readonly MultiLang lang = new MultiLang();

        public T CurrentRes
        {
            get { return (T)this; }
        }

        protected string Text([CallerMemberName] string key = null)
        {
            return lang.getByKeyV2(typeof(T).Name, key);
        }
    }
}
