// Stand-in for the sign-in module's user service (not part of this program), compiled into the app.
using System.Collections.Generic;

namespace AppControl
{
    /// <summary>
    /// Stand-in for the user service of the sign-in module, which is not part of this program: it
    /// keeps each user's password for as long as the program runs.
    /// </summary>
    public class UserSvr
    {
        private static readonly Dictionary<string, string> passwords = new Dictionary<string, string>();

        /// <summary>Sets user's password; false when there is no user.</summary>
        public bool UpdatePwd(string user, string pwd)
        {
            if (string.IsNullOrEmpty(user))
                return false;
            lock (passwords)
                passwords[user] = pwd;
            return true;
        }
    }
}
