using System.Collections.Generic;
using System.Collections.Specialized;

namespace WpfApp.Utils
{
    /// <summary>Something (a channel, a device) whose values the settings keep, by category.</summary>
    public interface IEntity
    {
        IDictionary<string, string> GetValues(NameValueCollection setting, string category, string name);
    }
}
