namespace DevOperate
{
    /// <summary>A preset to import as FrmRePasswordLogin lists it: its id, the device's address and name, the preset's name, whether it is chosen.</summary>
    public class PresentImportDefine
    {
        public string Guid;
        public string SeriseNumber;
        public string Preset;
        public bool IsChecked;
        public string DeviceName;
    }
}
