using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>
    /// What the dialogs keep about the current device (DevMess.Info), by name: a list is kept as its
    /// comma-separated text. Also the panel locks it confirmed.
    /// </summary>
    public static class DevInfoService
    {
        /// <summary>The name the client knows the current device by: its address.</summary>
        public static string LocalRelatedName
        {
            get { return Params.Device.Equipment; }
        }

        public static void RegisterInfo(string[] info, string key)
        {
            UpdataCurInfo(info, keyStr: key, nonCover: true);
        }

        /// <summary>What is kept under key; null when nothing is.</summary>
        public static object Query(string key)
        {
            Dictionary<string, object> info = Params.DevCurInfo.Info;
            object kept;
            lock (info)
                return info.TryGetValue(key, out kept) ? kept : null;
        }

        /// <summary>The list kept under key (empty when none is).</summary>
        public static List<string> CurrentList(string key)
        {
            object kept = Query(key);
            return kept == null ? new List<string>() : kept.ToString().Split(',').ToList();
        }

        public static void UpdataCurInfo<T>(T array, PropertyInfo prop = null, string keyStr = null, bool nonCover = false, string value = null)
        {
            UpdataCurInfo((object)array, prop, keyStr, nonCover, value);
        }

        /// <summary>
        /// Keeps array under keyStr (or prop's name). A list replaces the kept one when nonCover, and
        /// otherwise covers it item by item (kept items past its end stay). Given value "text:i" instead,
        /// text covers item i of the kept list.
        /// </summary>
        public static void UpdataCurInfo(object array, PropertyInfo prop = null, string keyStr = null, bool nonCover = false, string value = null)
        {
            Dictionary<string, object> info = Params.DevCurInfo.Info;
            string key = keyStr ?? prop.Name;
            lock (info)
            {
                object kept;
                info.TryGetValue(key, out kept);
                List<string> old = kept == null ? new List<string>() : kept.ToString().Split(',').ToList();
                if (value != null)
                {
                    string[] parts = value.Split(':');
                    int i = int.Parse(parts[1]);
                    if (i < 0)
                        return;
                    while (old.Count <= i)
                        old.Add("");
                    old[i] = parts[0];
                    info[key] = string.Join(",", old);
                }
                else if (array is IEnumerable && !(array is string))
                {
                    List<string> items = ((IEnumerable)array).Cast<object>().Select(o => Convert.ToString(o)).ToList();
                    if (!nonCover)
                        items.AddRange(old.Skip(items.Count));
                    info[key] = string.Join(",", items);
                }
                else
                    info[key] = array;
            }
        }

        /// <summary>Keeps a panel lock the device confirmed as the lock at index of the device named name (and on disk, when the device's info is kept there).</summary>
        public static void UpdateAppLockParamInfo(string name, int index, ProPresetLockParam lockParam)
        {
            DevRelatedInfo rel = DevDataOpr.Instance.FindByKey(name);
            if (rel == null)
                return;
            rel.DevMess.ProPresetLock[index] = lockParam;
            if (rel.DevMess.Set.EnableLocalSave)
                rel.DevMess.Save();
        }

        /// <summary>After the device answered a panel lock with result: the panel is locked when it confirmed (0) a lock with a password.</summary>
        public static void UpdateLockStatus(byte result)
        {
            DevMess mess = Params.DevCurInfo;
            mess.LockStatus = result == (byte)Return_ErrCode.SUCCESS && mess.ProPresetLock.Exists(p => p.Pwd.Any(b => b != 0));
        }
    }
}
