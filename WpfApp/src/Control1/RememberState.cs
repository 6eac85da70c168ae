using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Control1
{
    /// <summary>Values the views keep between runs: key=value lines in a file beside the program.</summary>
    public class RememberState
    {
        private static readonly RememberState defaultState = new RememberState(Path.Combine(AppContext.BaseDirectory, "RememberState.ini"));

        private readonly string path;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public RememberState(string path)
        {
            this.path = path;
        }

        public static RememberState Default1()
        {
            return defaultState;
        }

        /// <summary>Reads the kept values from the file.</summary>
        public void LoadConfig()
        {
            lock (values)
            {
                values.Clear();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                        if (line.IndexOf('=') > 0)
                            values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
        }

        /// <summary>The value kept at key, or null.</summary>
        public string Get(string key)
        {
            string value;
            lock (values)
                return values.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>Keeps value at key, in the file too.</summary>
        public void Set(string key, string value)
        {
            lock (values)
            {
                values[key] = value;
                File.WriteAllLines(path, values.Select(v => v.Key + "=" + v.Value));
            }
        }
    }
}
