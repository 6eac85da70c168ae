namespace AppControl
{
    /// <summary>
    /// A protection lock (a channel's controls and its name, or a device's presets). Lock and Unlock
    /// change it; Keep sets it and keeps that state, the one SetDefault goes back to.
    /// </summary>
    public class ProtectLock
    {
        public bool Status { get; private set; }
        public bool ParamChannelName { get; private set; }

        private bool keptStatus;
        private bool keptChannelName;

        public void Lock()
        {
            Status = true;
        }

        public void Unlock()
        {
            Status = false;
        }

        public void LockParamChannelName()
        {
            ParamChannelName = true;
        }

        public void UnlockParamChannelName()
        {
            ParamChannelName = false;
        }

        public bool isChannelAllowReset()
        {
            return !Status;
        }

        public void SetDefault()
        {
            Status = keptStatus;
            ParamChannelName = keptChannelName;
        }

        public void Keep(bool status, bool channelName)
        {
            Status = keptStatus = status;
            ParamChannelName = keptChannelName = channelName;
        }
    }
}
