namespace DevOperate
{
    /// <summary>A device's presets in a preset file (DevFactory.Details): the device with its type and address, and what is done with them (Set).</summary>
    public class PresentImportDev : PresentCheckedDev
    {
        public int Type;
        public string Equipment;
        public int Set;
    }
}
