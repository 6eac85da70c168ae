namespace DevOperate
{
    /// <summary>A preset to import as FrmRePasswordLogin lists it: its id, the device's address and name, the preset's name, whether it is chosen.</summary>
    public class PresentImportDefine
    {
        public string Guid { get; set; }
        public string SeriseNumber { get; set; }
        public string Preset { get; set; }
        public bool IsChecked { get; set; }
        public string DeviceName { get; set; }
    }
}
