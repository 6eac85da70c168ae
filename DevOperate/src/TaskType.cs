namespace DevOperate
{
    /// <summary>Kinds of device task: a gain the user set (NN) and one the client sets itself (II).</summary>
    public enum TaskType
    {
        NN,
        II
    }
}
