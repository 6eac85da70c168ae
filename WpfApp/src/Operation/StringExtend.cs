using System;
using AppCore;

namespace WpfApp.Operation
{
    public static class StringExtend
    {
        /// <summary>Whether a device kind (DevRelatedInfo.explan) names an output device.</summary>
        public static bool IsOutput(this string explan)
        {
            return explan != null && (explan.Contains("输出") || explan.IndexOf("Output", System.StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>Logs what went wrong in the part named source.</summary>
        public static void Log(this string source, Exception e)
        {
            CAppLog.Catch(source, e);
        }
    }
}
