using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>A device model as the maker defines it: its channels.</summary>
    public class Factory
    {
        public List<DeviceChannel> DeviceChannels = new List<DeviceChannel>();

        /// <summary>A model of type with count channels (IDs 1 to count), each controlled by mode.</summary>
        public Factory(DevType type, int count, CtrlMode mode)
        {
            for (byte id = 1; id <= count; id++)
            {
                uint source = ((uint)type << 24) + id;
                CommonBind.SourceChannelDic[source] = type + " " + id;
                DeviceChannels.Add(new DeviceChannel
                {
                    BaseChannel = new Feature { FeatureVal = source },
                    ControlMode = new Feature { CtrlVal = (byte)mode },
                    ControlID = new Feature { CtrlVal = id }
                });
            }
        }
    }
}
