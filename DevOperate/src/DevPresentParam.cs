using System.Collections.Generic;
using Newtonsoft.Json;

namespace DevOperate
{
    /// <summary>
    /// The presets of a device channel as this PC keeps them (DevMessData: one JSON file a device
    /// channel): each preset's name (none: no preset there) and flags (1 kept, 0x80 locked) by index
    /// from 0, the parameters it sets (key to value) by number from 1, and the password that locks it
    /// (MD5Helper.MD5Encrypt32) by index.
    /// </summary>
    public class DevPresentParam
    {
        public const int Count = 32;

        public uint ProductNumber;
        public string[] PresetName = new string[Count];
        public uint[] _Preset = new uint[Count];
        public Dictionary<int, Dictionary<string, uint>> Params = new Dictionary<int, Dictionary<string, uint>>();
        public Dictionary<int, string> Passwords = new Dictionary<int, string>();

        /// <summary>The id of each preset there (PresentDefine.ID), by its number.</summary>
        [JsonIgnore]
        public Dictionary<int, string> Values
        {
            get
            {
                Dictionary<int, string> ids = new Dictionary<int, string>();
                for (int i = 0; i < Count; i++)
                    if (!string.IsNullOrEmpty(PresetName[i]))
                        ids[i + 1] = (i + 1).ToString();
                return ids;
            }
        }

        /// <summary>Whether define's preset is locked: its password is asked for.</summary>
        public bool IsReadPresentDefinePassword(PresentDefine define)
        {
            return Passwords.ContainsKey(define.Index);
        }

        /// <summary>The MD5 of the password that locks the preset at index; null when it is not locked.</summary>
        public string GetUserPresetPassword(int index)
        {
            string password;
            Passwords.TryGetValue(index, out password);
            return password;
        }

        /// <summary>Whether password opens the preset at index: it is not locked, or locked with password, or password is AppInfo.LOCKPASSWORD.</summary>
        public bool Opens(int index, string password)
        {
            string locked = GetUserPresetPassword(index);
            return locked == null || locked == MD5Helper.MD5Encrypt32(password) || password == AppInfo.LOCKPASSWORD;
        }

        /// <summary>Locks define's preset with password.</summary>
        public void SavePresentDefinePasswordState(PresentDefine define, string password)
        {
            Passwords[define.Index] = MD5Helper.MD5Encrypt32(password);
            _Preset[define.Index] |= 0x80;
        }
    }
}
