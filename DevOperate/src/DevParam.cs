namespace DevOperate
{
    public static class DevParam
    {
        /// <summary>The camera functions the current device last reported (DataReceive).</summary>
        public static readonly ProCameraFunctionSet CurrentParam = new ProCameraFunctionSet();
    }
}
