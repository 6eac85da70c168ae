using System;
using System.Collections.Generic;
using System.IO;

namespace WpfApp.Operation
{
    /// <summary>
    /// The texts of the user interface, from the language table Lang/Lang.ini shipped with the program:
    /// "[group]" lines open a group, "key=text" lines give a text, ";" lines are comments.
    /// </summary>
    public class MultiLang
    {
        internal static readonly string TablePath = Path.Combine(AppContext.BaseDirectory, "Lang", "Lang.ini");

        private static Dictionary<string, string> table;

        private static Dictionary<string, string> Table
        {
            get
            {
                if (table == null)
                    table = Load(TablePath);
                return table;
            }
        }

        /// <summary>Reads a table: each text keyed by "group/key".</summary>
        public static Dictionary<string, string> Load(string path)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            if (!File.Exists(path))
                return texts;
            string group = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                    group = line.Substring(1, line.Length - 2);
                else if (line.IndexOf('=') > 0)
                    texts[group + "/" + line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return texts;
        }

        /// <summary>The text of key in group; the key itself when the table has none.</summary>
        public string getByKeyV2(string group, string key)
        {
            string text;
            return Table.TryGetValue(group + "/" + key, out text) ? text : key;
        }

        /// <summary>The key of group whose text is text; text itself when the table has none.</summary>
        public string getKeyByText(string group, string text)
        {
            foreach (KeyValuePair<string, string> entry in Table)
                if (entry.Value == text && entry.Key.StartsWith(group + "/"))
                    return entry.Key.Substring(group.Length + 1);
            return text;
        }

        /// <summary>The text of key for a class: its group is the class's name.</summary>
        public string GetClassText(Type type, string key)
        {
            return getByKeyV2(type.Name, key);
        }

        /// <summary>Every text of the table, keyed by "group/key".</summary>
        public static IEnumerable<KeyValuePair<string, string>> Texts
        {
            get { return Table; }
        }

        // output pages
        /// <summary>The language the texts are in: the table's name.</summary>
        public string Language
        {
            get { return Path.GetFileNameWithoutExtension(TablePath); }
        }
    }
}
