namespace DevOperate
{
    /// <summary>A connector's operate for the work mode's commands: the mode changes.</summary>
    public enum MixMatrixOperate
    {
        ChangeMode = 1
    }
}
