namespace DevOperate
{
    /// <summary>A connector's operate for the matrix's queries: the down-stream mode of a simplex device.</summary>
    public enum MatrixOperate
    {
        QueryDevSimplexDownsMode = 1
    }
}
