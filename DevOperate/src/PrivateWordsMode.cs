namespace DevOperate
{
    /// <summary>The rights the password gave: a simple user may look at the settings but not change them.</summary>
    public enum PrivateWordsMode
    {
        Administrators,
        SimpleUsers
    }
}
