namespace DevOperate
{
    /// <summary>Saves the presets of the HDMI matrices (and, deriving from it, of the LED and SDI ones).</summary>
    public class Device_Hdmi_Mats
    {
        public static readonly Device_Hdmi_Mats Instance = new Device_Hdmi_Mats();

        /// <summary>Keeps what the device rel has now as its preset, named name (less DeviceConst.SpectialPreset), and writes its presets to the PC.</summary>
        public void Save_HDMI(string name, DevRelatedInfo rel, DevMess mess, uint preset)
        {
            DevMessData.Save(rel.DevGuid, rel.Channel, new PresentDefine { Preset = (int)preset, Name = name.Replace(DeviceConst.SpectialPreset, "") });
        }
    }
}
