namespace DevOperate
{
    /// <summary>How long a command may wait for its answer, and what a command that got none is acknowledged with.</summary>
    public static class DataTimeOut
    {
        /// <summary>In ms.</summary>
        public const int CommandTimeOut = 10000;
        /// <summary>The error code of an acknowledgement that did not come (DataReceive.RecAckEvents).</summary>
        public const uint ErrTimeOut = 0xFF;
    }
}
