namespace DevOperate
{
    /// <summary>Which way a camera focuses (CmdCamFocus).</summary>
    public enum CamFocus
    {
        Stop,
        FocusIn,
        FocusOut
    }
}
