namespace DevOperate
{
    /// <summary>What a DevFactory file holds: the presets of one device, or a package of presets.</summary>
    public enum FactoryType
    {
        Present,
        PresentPack
    }
}
