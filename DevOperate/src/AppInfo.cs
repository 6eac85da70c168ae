using System;

namespace DevOperate
{
    /// <summary>Who uses the program.</summary>
    public partial class AppInfo
    {
        /// <summary>The user the program runs for (there is no sign-in: the system's user).</summary>
        public string Username = Environment.UserName;

        // channel copy and PC preset dialogs
        /// <summary>How long a done message stays, in ms.</summary>
        public const int DELTIMEOUT = 1500;
        /// <summary>The password that opens every locked preset whatever its own; none unless one is set.</summary>
        public static string LOCKPASSWORD;
        /// <summary>How many presets a device channel holds, and the size of a preset's item.</summary>
        public const int MaxPresentCount = DevPresentParam.Count;
        public const double PresentSize = 80;
    }
}
