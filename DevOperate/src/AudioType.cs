namespace DevOperate
{
    /// <summary>Which side of the device a channel is on (a connector's type).</summary>
    public enum AudioType
    {
        Input,
        Output
    }
}
