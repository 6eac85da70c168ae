using System;
using System.Collections.Generic;

namespace AppControl
{
    /// <summary>
    /// Keeps the delegates that graphs register for system-wide notices (such as a size change of
    /// the main window); a graph removes its own when it is unloaded.
    /// </summary>
    public class SysMessage
    {
        public static readonly SysMessage Instance = new SysMessage();

        private readonly List<Action> delegates = new List<Action>();

        public void AddDelegate(Action action)
        {
            lock (delegates)
                delegates.Add(action);
        }

        public void RemoveDelegate(Action action)
        {
            lock (delegates)
                delegates.Remove(action);
        }
    }
}
