using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace DevOperate
{
    /// <summary>
    /// The input source chosen for each device type ({device type, channel}), kept in a settings file
    /// beside the program, so that the sources of the last run are there at launch.
    /// </summary>
    public static class SetSettingsFile
    {
        public static string FilePath = Path.Combine(AppContext.BaseDirectory, "DeviceSource.json");

        /// <summary>The stored sources as device lists (each a Param of its type), and source: all of them as DevSourceComb gives them.</summary>
        public static DeviceParams GetDeviceSource(out string source)
        {
            Dictionary<DevType, int[]> stored = Read();
            DeviceParams list = new DeviceParams();
            foreach (KeyValuePair<DevType, int[]> s in stored)
                list.GetDeviceList(s.Key).Add(new Param(s.Key.ToString(), ((uint)s.Value[0] << 24) + (uint)s.Value[1]));
            source = list.DevSourceComb(stored.Keys.ToArray());
            return list;
        }

        public static void SetDeviceSource(DevType type, int[] source)
        {
            Dictionary<DevType, int[]> stored = Read();
            stored[type] = source;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored));
        }

        private static Dictionary<DevType, int[]> Read()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<DevType, int[]>>(File.ReadAllText(FilePath)) : new Dictionary<DevType, int[]>();
        }
    }
}
