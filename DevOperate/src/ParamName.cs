namespace DevOperate
{
    /// <summary>The parameters of a module (ModName) by name.</summary>
    public enum ParamName
    {
        EqBypass
    }
}
