using System;
using System.Diagnostics;

namespace AppCore
{
    /// <summary>The program's log: what went wrong, under the tag of the part it went wrong in.</summary>
    public static class CAppLog
    {
        public static void Catch(string tag, Exception ex)
        {
            Trace.WriteLine(ex.ToString(), tag);
        }
    }
}
