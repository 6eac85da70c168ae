using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using WpfApp.Operation;

namespace AppControl
{
    /// <summary>
    /// The dialogs' texts, and the protection settings the program keeps: for each device (by name)
    /// the locks of its channels ("CH" + ID, "CH" + ID + "Name") and of its presets ("Preset"),
    /// written to and read from a file with a DataContractSerializer.
    /// </summary>
    public static class ControlTools
    {
        private static readonly MultiLang Lang = new MultiLang();
        private static Dictionary<string, Dictionary<string, string>> protection = new Dictionary<string, Dictionary<string, string>>();
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, Dictionary<string, string>>));

        /// <summary>The dialogs' text of key (group 1.14, as FrmWinBase.GetText).</summary>
        public static string GetText(string key)
        {
            return Lang.getByKeyV2("1.14", key);
        }

        /// <summary>Keeps the current device's locks as they are now and writes all kept settings to path.</summary>
        public static Dictionary<string, Dictionary<string, string>> DataContractSerializerWriteConfigINI(string path)
        {
            MasterDevice dev = Master.Device;
            if (dev != null)
            {
                Dictionary<string, string> locks = new Dictionary<string, string>();
                foreach (DevChannel chan in dev.Channels)
                {
                    locks["CH" + chan.ChannelID] = chan.Lock.Status.ToString();
                    locks["CH" + chan.ChannelID + "Name"] = chan.Lock.ParamChannelName.ToString();
                }
                locks["Preset"] = dev.PresetLock.Status.ToString();
                dev.releaseAll();
                protection[dev.Name] = locks;
            }
            using (FileStream file = File.Create(path))
                Serializer.WriteObject(file, protection);
            return protection;
        }

        /// <summary>Reads the kept settings from path and sets the current device's locks to what they hold for it.</summary>
        public static Dictionary<string, Dictionary<string, string>> DataContractSerializerReadConfigINI(string path)
        {
            using (FileStream file = File.OpenRead(path))
                protection = (Dictionary<string, Dictionary<string, string>>)Serializer.ReadObject(file);
            MasterDevice dev = Master.Device;
            Dictionary<string, string> locks;
            if (dev != null && protection.TryGetValue(dev.Name, out locks))
            {
                foreach (DevChannel chan in dev.Channels)
                    chan.Lock.Keep(IsSet(locks, "CH" + chan.ChannelID), IsSet(locks, "CH" + chan.ChannelID + "Name"));
                dev.PresetLock.Keep(IsSet(locks, "Preset"), false);
            }
            return protection;
        }

        private static bool IsSet(Dictionary<string, string> locks, string key)
        {
            string value;
            bool set;
            return locks.TryGetValue(key, out value) && bool.TryParse(value, out set) && set;
        }
    }
}
