namespace DevOperate.Section
{
    /// <summary>
    /// One amplifier setting: a channel's limits (Threshold, V, I, ChannelLimit, PathLimit) or the
    /// line threshold switch with the current and voltage watch around it.
    /// </summary>
    public class Amplifier
    {
        public double Threshold { get; set; }
        public double V;
        public double I;
        public double ChannelLimit;
        public double PathLimit;

        public bool ThresholdEnable;
        public bool LineThresholdSwitch;
        public int Noise_Time;
        public int Time_Switch;
        public double Back_Ground_Noise;
        public double Current;
        public double Voltage;
        public bool ForbidSwitching;
        public bool IsForbidSwitching;
        public double CurrentTransit;
        public double VoltageTransit;
        public bool AutoSendVoltageCurrent;
        public double NoiseThresholdCurrent;
        public double NoiseThresholdVoltage;
        public bool AlwaysOutputCurrentState;
        public int AlwaysCurrentCycleSec;
        public int ScanCycleSec;
        public byte Sensitivity;
        public int SensitivityMaxCycleSec;
        public bool AlwaysSendVoltageCurrentThreshold;
        public double IP_V;
    }
}
