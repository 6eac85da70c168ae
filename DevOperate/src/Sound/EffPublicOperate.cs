namespace DevOperate.Sound
{
    /// <summary>The effect controls' number rules: a value as text in a format, kept within a range.</summary>
    public static class EffPublicOperate
    {
        /// <summary>text when it reads a number from min to max; otherwise the nearer end (min for text that reads no number).</summary>
        public static string CheckNumRange(string text, double min, double max)
        {
            double value;
            if (!double.TryParse(text, out value) || value < min)
                return min.ToString();
            return value > max ? max.ToString() : text;
        }

        public static string NumFormat(double value, string format)
        {
            return value.ToString(format);
        }
    }
}
