using System;
using System.Diagnostics;

namespace DevOperate
{
    /// <summary>The program's log: each line with its time and level, to the trace listeners.</summary>
    public static class Log
    {
        public static void Add(string text)
        {
            Write("INFO", text);
        }

        public static void Debug(string text)
        {
            Write("DEBUG", text);
        }

        private static void Write(string level, string text)
        {
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " [" + level + "] " + text);
        }
    }
}
