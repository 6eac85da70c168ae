namespace WpfApp.Operation
{
    public static class StringExtend
    {
        /// <summary>Whether a device kind (DevRelatedInfo.explan) names an output device.</summary>
        public static bool IsOutput(this string explan)
        {
            return explan != null && (explan.Contains("输出") || explan.IndexOf("Output", System.StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
