using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>What the client knows about devices beyond DevRelatedInfo.</summary>
    public static class DevRelatedInfoEx
    {
        /// <summary>
        /// The DAP processing modes, by device kind: each a List&lt;Param&gt; whose FeatureVal is the
        /// mode's value and ValueName its name.
        /// </summary>
        public static Dictionary<string, object> DAPPROMap { get; set; } = new Dictionary<string, object>();
    }
}
