namespace DevOperate
{
    /// <summary>The languages the program's texts can be in.</summary>
    public enum Language
    {
        EN,
        CN,
        TW
    }
}
