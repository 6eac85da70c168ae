using System.Collections.Generic;
using DevOperate;

namespace AppControl
{
    /// <summary>
    /// A device as this module sees it: its channels (4 line inputs, then 2 microphones, IDs from 1),
    /// each with its protection lock and noise gate, its output presets and the preset lock. Its
    /// commands go through the device's DevRelatedInfo, its parameters through its DevMess.
    /// </summary>
    public class MasterDevice
    {
        /// <summary>The channel ID for a list index that names no channel.</summary>
        public const int NoChannel = 1111;

        public readonly DevRelatedInfo Rel;
        public readonly List<DevChannel> Channels = new List<DevChannel>();
        public readonly List<DevChannel> Lines = new List<DevChannel>();
        public readonly List<DevChannel> Mics = new List<DevChannel>();
        public readonly OutputSystem OutputSystem = new OutputSystem();
        public readonly ProtectLock PresetLock = new ProtectLock();

        public MasterDevice(DevRelatedInfo rel)
        {
            Rel = rel;
            for (int i = 0; i < 4; i++)
                Lines.Add(new DevChannel(rel, Lines.Count + 1, "LINE " + (i + 1)));
            Channels.AddRange(Lines);
            for (int i = 0; i < 2; i++)
                Mics.Add(new DevChannel(rel, Channels.Count + Mics.Count + 1, "MIC " + (i + 1)));
            Channels.AddRange(Mics);
        }

        /// <summary>The device's name, or its address while it has none.</summary>
        public string Name
        {
            get { return string.IsNullOrEmpty(Rel.DevMess.DeviceName) ? Rel.Equipment : Rel.DevMess.DeviceName; }
        }

        /// <summary>The ID of the index-th channel in use (all are), NoChannel for an index out of the list.</summary>
        public int GetEnabledChannelID(int index)
        {
            return index >= 0 && index < Channels.Count ? Channels[index].ChannelID : NoChannel;
        }

        /// <summary>The remote control's start key.</summary>
        public void KeyStart()
        {
            Rel.Send(DataFrame.CmdRemoteKey, new byte[] { 1 });
        }

        /// <summary>The remote control's stop key.</summary>
        public void KeyStop()
        {
            Rel.Send(DataFrame.CmdRemoteKey, new byte[] { 0 });
        }

        /// <summary>Makes the preset named name the device's output preset, mixed in or not.</summary>
        public void OutputPreset(bool mixEnable, string name)
        {
            byte[] text = DevIDInfo.Text(name);
            byte[] data = new byte[text.Length + 1];
            data[0] = (byte)(mixEnable ? 1 : 0);
            text.CopyTo(data, 1);
            Rel.Send(DataFrame.CmdOutputPreset, data);
        }

        /// <summary>Lets go of the channels and presets a dialog changed: their locks stay as they are now, the state SetDefault goes back to.</summary>
        public void releaseAll()
        {
            foreach (DevChannel chan in Channels)
                chan.Lock.Keep(chan.Lock.Status, chan.Lock.ParamChannelName);
            PresetLock.Keep(PresetLock.Status, false);
        }
    }
}
