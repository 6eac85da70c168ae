namespace WpfApp.CommonData
{
    /// <summary>How a device works: on its own, or as one unit of an electronic console.</summary>
    public enum WorkModel
    {
        STANDALONE,
        ELECCONSOLE,
    }
}
