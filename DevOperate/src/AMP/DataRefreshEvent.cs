namespace DevOperate.AMP
{
    /// <summary>Settings the dialogs hand to a device's data: each one becomes the device's own.</summary>
    public class DataRefreshEvent
    {
        private readonly DevMess mess;

        public DataRefreshEvent(DevMess mess)
        {
            this.mess = mess;
        }

        /// <summary>The line threshold switch; SendPreParam sends what is set here.</summary>
        public AmpLineThresholdSwitch AmpLineThresholdSwitch
        {
            get { return new AmpLineThresholdSwitch(mess.AmpLineThresholdSwitch); }
            set { mess.AmpLineThresholdSwitch = value.Amplifier; }
        }
    }
}
