using System.Collections.Generic;
using System.Collections.Specialized;

namespace WpfApp.Utils
{
    /// <summary>
    /// An entity whose values are the settings "{category}.{key}", each replaced for the entity
    /// named name by "{category}.{name}.{key}".
    /// </summary>
    public class SettingEntity : IEntity
    {
        public IDictionary<string, string> GetValues(NameValueCollection setting, string category, string name)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string prefix in new[] { category + ".", category + "." + name + "." })
                foreach (string key in setting.AllKeys)
                    if (key.StartsWith(prefix) && key.IndexOf('.', prefix.Length) < 0)
                        values[key.Substring(prefix.Length)] = setting[key];
            return values;
        }
    }
}
