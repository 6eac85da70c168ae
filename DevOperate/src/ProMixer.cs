using System;
using System.Text;

namespace DevOperate
{
    /// <summary>
    /// One entry of a device's automatic mixer (MixerDevice.ProMixerList): an input's priority,
    /// open limit and mix flag, an output's mix flag, and the mixer's level, ratio and hold time.
    /// Changing it changes only the model; Send writes the whole entry to the device.
    /// </summary>
    public class ProMixer
    {
        /// <summary>Its key in ProMixerList ("0001", "CH01", ...).</summary>
        public string Key;
        public ushort AutoLevel;
        public ushort LevelRatio;
        public ushort HoldTime;
        public ushort Priority;
        public ushort MaxOpen;
        public bool IsMix;

        public ProMixer(string key)
        {
            Key = key;
        }

        /// <summary>Writes this entry into the device's running set rs (DataFrame.CmdSetMixer).</summary>
        public void Send(DevRelatedInfo rel, RunTeleSet rs)
        {
            byte[] k = Encoding.ASCII.GetBytes(Key);
            byte[] data = new byte[k.Length + 13];
            data[0] = rs.Index;
            data[1] = (byte)k.Length;
            k.CopyTo(data, 2);
            int pos = k.Length + 2;
            foreach (ushort v in new[] { AutoLevel, LevelRatio, HoldTime, Priority, MaxOpen })
            {
                BitConverter.GetBytes(v).CopyTo(data, pos);
                pos += 2;
            }
            data[pos] = (byte)(IsMix ? 1 : 0);
            rel.Send(DataFrame.CmdSetMixer, data);
        }

        /// <summary>Reads the entry that a CmdSetMixer frame carries.</summary>
        public static ProMixer Parse(byte[] data)
        {
            int pos = data[1] + 2;
            return new ProMixer(Encoding.ASCII.GetString(data, 2, data[1]))
            {
                AutoLevel = BitConverter.ToUInt16(data, pos),
                LevelRatio = BitConverter.ToUInt16(data, pos + 2),
                HoldTime = BitConverter.ToUInt16(data, pos + 4),
                Priority = BitConverter.ToUInt16(data, pos + 6),
                MaxOpen = BitConverter.ToUInt16(data, pos + 8),
                IsMix = data[pos + 10] != 0
            };
        }
    }
}
