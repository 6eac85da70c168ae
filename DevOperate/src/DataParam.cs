namespace DevOperate
{
    public static class DataParam
    {
        /// <summary>Where the camera's block is in DevMess.Data: after the blocks counted before it (none).</summary>
        public const int COUNT = 0;
    }
}
