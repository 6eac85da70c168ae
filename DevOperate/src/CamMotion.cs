namespace DevOperate
{
    /// <summary>Which way a camera pans or tilts (CmdCamMotion).</summary>
    public enum CamMotion
    {
        Stop,
        Up,
        Down,
        Left,
        Right
    }
}
