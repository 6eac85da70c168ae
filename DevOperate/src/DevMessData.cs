using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace DevOperate
{
    /// <summary>
    /// The presets on this PC: a JSON file (DevPresentParam) for each device channel, under Present/
    /// beside the program, named after the device's address and the channel.
    /// </summary>
    public static class DevMessData
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Present");

        public static string FilePath(DevRelatedInfo rel, int channel)
        {
            return Path.Combine(Folder, rel.Equipment.Replace(':', '_') + "_" + channel + ".json");
        }

        /// <summary>
        /// Loads the presets of rel's channel into its DevMess.PresentMess and returns them. A channel
        /// that has none yet has the factory presets (DeviceConst.FactoryPreset), named and empty.
        /// </summary>
        public static DevPresentParam Load(DevRelatedInfo rel, int channel)
        {
            string path = FilePath(rel, channel);
            DevPresentParam presets;
            if (File.Exists(path))
                presets = JsonConvert.DeserializeObject<DevPresentParam>(File.ReadAllText(path));
            else
            {
                presets = new DevPresentParam();
                for (int i = 0; i < DeviceConst.FactoryPreset; i++)
                {
                    presets.PresetName[i] = "Preset " + (i + 1);
                    presets._Preset[i] = 1;
                }
            }
            rel.DevMess.PresentMess = presets;
            return presets;
        }

        /// <summary>Writes rel's presets as those of its channel.</summary>
        public static void Write(DevRelatedInfo rel, int channel)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath(rel, channel), JsonConvert.SerializeObject(rel.DevMess.PresentMess, Formatting.Indented));
        }

        /// <summary>
        /// Keeps the parameters the device guid has now as its preset define.Preset of channel,
        /// named define.Name (its name stays when that is null), and writes its presets to the PC.
        /// </summary>
        public static void Save(string guid, int channel, PresentDefine define)
        {
            DevMess mess = DataAccess.Instance.GetDevMess(guid);
            DevPresentParam presets = mess.PresentMess;
            Dictionary<string, uint> values = new Dictionary<string, uint>();
            lock (mess.Params)
                foreach (Param p in mess.Params)
                    values[p.Key] = p.Value;
            int index = define.Preset - 1;
            presets.Params[define.Preset] = values;
            presets.PresetName[index] = define.Name ?? presets.PresetName[index] ?? define.Preset.ToString();
            presets._Preset[index] |= 1;
            Write(mess.RelatedInfo, channel);
        }
    }
}
