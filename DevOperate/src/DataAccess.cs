using System.Linq;
using WpfApp;
using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>
    /// The devices and their data as the preset, camera and channel-copy dialogs reach them (those
    /// DevDataOpr keeps, found by DevGuid), and the presets of the current device (DevMessData).
    /// </summary>
    public class DataAccess
    {
        public static readonly DataAccess Instance = new DataAccess();

        public readonly CSysMess CSysMess = new CSysMess();

        /// <summary>The presets of the current device's channel once GetCurrentPGMess has loaded them.</summary>
        public DevPresentParam CtrProgram;

        /// <summary>The data of the device guid; null when it is not kept.</summary>
        public DevMess GetDevMess(string guid)
        {
            return DevDataOpr.Instance.Devices.Find(r => r.DevGuid == guid)?.DevMess;
        }

        public DevMess GetCurrentDevMess(string guid)
        {
            return GetDevMess(guid);
        }

        public DevMess GetCurrentDevMess()
        {
            return DevDataOpr.Instance.CurDevMess;
        }

        public DevRelatedInfo GetCurrentDevRelated()
        {
            return DevDataOpr.Instance.CurRelatedInfo;
        }

        /// <summary>Loads the presets of channel of the current device from the PC.</summary>
        public DevPresentParam GetCurrentPreSetMess(int channel)
        {
            return DevMessData.Load(GetCurrentDevRelated(), channel);
        }

        /// <summary>Loads the presets of the current device's channel (CtrProgram).</summary>
        public void GetCurrentPGMess()
        {
            CtrProgram = GetCurrentPreSetMess(GetCurrentDevRelated().CurrentPGChannel);
        }

        /// <summary>Loads the current device's presets and tells DataReceive.ReadDevFinished; maxRank is the highest preset number there (0: none).</summary>
        public void GetPresent(out int maxRank)
        {
            GetCurrentPGMess();
            maxRank = CtrProgram.Values.Keys.DefaultIfEmpty(0).Max();
            DataReceive.Instance.OnReadDevFinished(GetCurrentDevRelated());
        }

        /// <summary>
        /// The definition of the device devGuid (a DevDefine), or of its preset whose id is id (type
        /// PresentDefine, from the presets loaded); null when there is none.
        /// </summary>
        public object GetDefdefine(string devGuid, string id = null, DataType type = DataType.DevDefine)
        {
            DevMess mess = GetDevMess(devGuid);
            if (mess == null)
                return null;
            if (type == DataType.DevDefine)
                return new DevDefine { Type = mess.RelatedInfo.Type };
            int preset;
            if (!int.TryParse(id, out preset) || !mess.PresentMess.Values.ContainsKey(preset))
                return null;
            return new PresentDefine { ID = id, Preset = preset, Index = preset - 1, CtrlChannel = mess.RelatedInfo.Channel + 1, Name = mess.PresentMess.PresetName[preset - 1] };
        }

        /// <summary>The name of the device devGuid.</summary>
        public string GetDimliceName(string devGuid)
        {
            return GetDevMess(devGuid)?.DeviceName;
        }
    }
}
