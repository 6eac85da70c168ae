using System;
using DevOperate;

namespace AppControl
{
    /// <summary>A device's output presets, by ID from 1 (index 0 is not used): whether each is mixed in, and its name.</summary>
    public class PresetsStatus
    {
        public const int PresetCount = 7;

        public readonly bool[] PresetMixState = new bool[PresetCount + 1];
        public readonly string[] PresetNames = new string[PresetCount + 1];

        public PresetsStatus()
        {
            Clear();
        }

        /// <summary>No preset is mixed in, and each has its first name.</summary>
        public void Clear()
        {
            for (int id = 1; id <= PresetCount; id++)
            {
                PresetMixState[id] = false;
                PresetNames[id] = "Preset " + id;
            }
        }

        /// <summary>The device's answer to an output preset (DataFrame.CmdOutputPreset): whether the preset of that name is mixed in.</summary>
        public void Keep(byte[] data)
        {
            int pos = 1;
            int id = Array.IndexOf(PresetNames, DevIDInfo.ReadText(data, ref pos));
            if (id > 0)
                PresetMixState[id] = data[0] == 1;
        }
    }
}
