using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>Names the views show for device data.</summary>
    public static class CommonBind
    {
        /// <summary>The name of each source channel, by its source (device type in the top byte, channel below).</summary>
        public static Dictionary<uint, string> SourceChannelDic = new Dictionary<uint, string>();
    }
}
