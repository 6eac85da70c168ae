namespace DevOperate
{
    /// <summary>Which way a camera zooms (CmdCamZoom).</summary>
    public enum CamZoom
    {
        Stop,
        ZoomIn,
        ZoomOut
    }
}
