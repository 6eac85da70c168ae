namespace DevOperate
{
    /// <summary>Which way a camera's iris moves (CmdCamIris).</summary>
    public enum CamIris
    {
        Stop,
        IrisOpen,
        IrisClose
    }
}
