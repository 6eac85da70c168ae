namespace DevOperate
{
    /// <summary>
    /// The camera functions (DataFrame.CmdCameraFunction): the level that switches the camera, how
    /// long a level must last and how long the camera stays, automatic switching (bit 0), and the
    /// inputs that switch it (a bit each).
    /// </summary>
    public enum DataSpecialFunctionCamera : byte
    {
        THRESHOLDVALUE = 1,
        ATTACKTIME = 2,
        RELEASETIME = 3,
        AUTOVALVE = 4,
        AVSELECT = 5
    }
}
