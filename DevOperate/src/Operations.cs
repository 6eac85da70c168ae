using System.Collections.Generic;
using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>The device models the client knows, its option lists, and virtual devices.</summary>
    public static class Operations
    {
        /// <summary>
        /// The models by factory type: the microphone kinds (ANC, AI) with one test channel, DPA with
        /// two Dante channels, DAI with two channels.
        /// </summary>
        private static readonly Dictionary<DevType, Factory> factories = new Dictionary<DevType, Factory>
        {
            { DevType.ANC, new Factory(DevType.ANC, 1, CtrlMode.Test) },
            { DevType.AI, new Factory(DevType.AI, 1, CtrlMode.Test) },
            { DevType.DPA, new Factory(DevType.DPA, 2, CtrlMode.Dante) },
            { DevType.DAI, new Factory(DevType.DAI, 2, 0) },
        };

        /// <summary>The option lists, by name: each option a Param (Key shown, Value sent).</summary>
        private static readonly Dictionary<string, uint[]> paramLists = new Dictionary<string, uint[]>
        {
            { "通讯波特率", new uint[] { 2400, 4800, 9600, 19200, 38400, 57600, 115200 } },
        };

        /// <summary>The model of type; one without channels when the client does not know it.</summary>
        public static Factory GetFactoryByType(DevType type)
        {
            Factory f;
            return factories.TryGetValue(type, out f) ? f : new Factory(type, 0, 0);
        }

        /// <summary>The options of the list named key (none when there is no such list).</summary>
        public static List<Param> GetParamByKey(string key)
        {
            List<Param> options = new List<Param>();
            uint[] values;
            if (paramLists.TryGetValue(key, out values))
                foreach (uint v in values)
                    options.Add(new Param(v.ToString(), v));
            return options;
        }

        /// <summary>
        /// Adds dev as a virtual device behind the current device and waits until the device has
        /// taken it (DataReceive then lists it in DevMess.DeviceParams); false when it does not answer.
        /// </summary>
        public static bool PushDevice(Device dev)
        {
            DevMess dm = dev.DeviceMess;
            byte[] data = { (byte)dm.key, dm.mainChannel, dm.CtrlModeChannel, dev.HelpId };
            return DevDataOpr.Instance.CurRelatedInfo.Request(DataFrame.CmdPushDevice, data).GetAwaiter().GetResult() != null;
        }
    }
}
