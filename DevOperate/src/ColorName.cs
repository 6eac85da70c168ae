namespace DevOperate
{
    /// <summary>The colours that mark channels (DevSet.GetColor), by the names of the colours they show.</summary>
    public enum ColorName
    {
        Red,
        Orange,
        Gold,
        LimeGreen,
        DeepSkyBlue,
        RoyalBlue,
        MediumPurple,
        HotPink
    }
}
