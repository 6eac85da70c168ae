using System;

namespace DevOperate
{
    /// <summary>Who uses the program.</summary>
    public partial class AppInfo
    {
        /// <summary>The user the program runs for (there is no sign-in: the system's user).</summary>
        public string Username = Environment.UserName;
    }
}
