using System.Runtime.CompilerServices;
using DevOperate;
using WpfApp.Operation;

namespace AppControl
{
    /// <summary>What this module's dialogs share: the current device as they see it, the user, the keyboard and the log.</summary>
    public static class Master
    {
        private static readonly ConditionalWeakTable<DevRelatedInfo, MasterDevice> devices = new ConditionalWeakTable<DevRelatedInfo, MasterDevice>();

        /// <summary>DevDataOpr's current device (one MasterDevice a device); null when there is none.</summary>
        public static MasterDevice Device
        {
            get
            {
                DevRelatedInfo rel = DevDataOpr.Instance.CurRelatedInfo;
                return rel == null ? null : Of(rel);
            }
        }

        /// <summary>The device rel as this module sees it.</summary>
        public static MasterDevice Of(DevRelatedInfo rel)
        {
            return devices.GetValue(rel, r => new MasterDevice(r));
        }

        public static AppInfo AppInfo = new AppInfo();

        /// <summary>Whether keys steer the channels; off while a value is being typed.</summary>
        public static bool KeyboardControl { get; private set; } = true;

        public static void EnKeyboardControl()
        {
            KeyboardControl = true;
        }

        public static void DisKeyboardControl()
        {
            KeyboardControl = false;
        }

        public static class Logger
        {
            /// <summary>Logs what the user did.</summary>
            public static void Operate(string text)
            {
                Log.Add("Operate: " + text);
            }
        }
    }
}
