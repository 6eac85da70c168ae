using System;
using System.Collections.Generic;
using System.Windows;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.CommonData
{
    /// <summary>
    /// The current device and its data as the AL controls read them, handed out by DevDataOpr, and
    /// the console's linked units: their data by link, the rules groups' data, and which links follow
    /// the main rules.
    /// </summary>
    public class CSystemInfo
    {
        public static readonly CSystemInfo Instance = new CSystemInfo();

        /// <summary>Whether the main gain's mute goes to every link in CanMark too.</summary>
        public static bool UseMainRules;
        /// <summary>The links that follow the main rules.</summary>
        public static int[] CanMark = new int[0];

        private static readonly Dictionary<int, DevMess> links = new Dictionary<int, DevMess>();
        private static readonly Dictionary<Tuple<int, int>, DevMess> rules = new Dictionary<Tuple<int, int>, DevMess>();

        /// <summary>DevDataOpr's two events, raised on the user interface's thread.</summary>
        public event Action<string, DevRelatedInfo, DevMess> CurDeviceChanged;
        public event Action<string, DevRelatedInfo, DevMess> CurDMChanged;

        private CSystemInfo()
        {
            DevDataOpr.Instance.CurDeviceChanged += (guid, rel, dm) => OnUI(() => CurDeviceChanged?.Invoke(guid, rel, dm));
            DevDataOpr.Instance.CurDMChanged += (guid, rel, dm) => OnUI(() => CurDMChanged?.Invoke(guid, rel, dm));
        }

        private static void OnUI(Action action)
        {
            if (Application.Current != null)
                Application.Current.Dispatcher.BeginInvoke(action);
        }

        public static DevMess CurDevMess
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }

        /// <summary>The data the control (or channel) owner works on: the current device's.</summary>
        public static DevMess GetMess(object owner)
        {
            return CurDevMess;
        }

        /// <summary>The data of a console unit (type, index) on link: on link 0 the current device's, on the others the data kept here for the whole link.</summary>
        public static DevMess GetCurMess(DevType type, int index, int link)
        {
            if (link == 0)
                return CurDevMess;
            lock (links)
            {
                DevMess m;
                if (!links.TryGetValue(link, out m))
                    links[link] = m = new DevMess(DevDataOpr.Instance.CurRelatedInfo);
                return m;
            }
        }

        /// <summary>The data the rules of group keep for link.</summary>
        public static DevMess GetRuleMess(int group, int link)
        {
            lock (rules)
            {
                DevMess m;
                if (!rules.TryGetValue(Tuple.Create(group, link), out m))
                    rules[Tuple.Create(group, link)] = m = new DevMess(DevDataOpr.Instance.CurRelatedInfo);
                return m;
            }
        }

        /// <summary>The console's rules groups.</summary>
        public static class DevRules
        {
            public static int GetRulesGroup(DevMess m)
            {
                return m.WorkBaseInfo.rulesGroup;
            }
        }
    }
}
