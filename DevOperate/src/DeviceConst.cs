namespace DevOperate
{
    public static class DeviceConst
    {
        /// <summary>The presets a device channel comes with (1 to this number): they are not left out of an import unless chosen.</summary>
        public const int FactoryPreset = 8;
        /// <summary>Ends the name FrmPCPresetName gives when the preset is added: its parameters are to be saved under that name.</summary>
        public const string SpectialPreset = "*";
    }
}
