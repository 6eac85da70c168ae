namespace DevOperate
{
    /// <summary>The modules of a device whose parameters are reached by name (DevRelatedInfo[mod]).</summary>
    public enum ModName
    {
        Reverb
    }
}
