namespace DevOperate
{
    /// <summary>
    /// A GPIO parameter with its type: PARENT_NO is the direction (GPIODir) it belongs to, COMNO and
    /// COMNAME the action type it belongs to, CONTROL_TYPE "Input" or "Output". Param, Arge and ActTime
    /// are what is sent to the device for it.
    /// </summary>
    public class GPIOTypeAndParam : GPIOType
    {
        public uint PARENT_NO { get; set; }
        public uint COMNO { get; set; }
        public string COMNAME { get; set; }
        public string PARAMNAME { get; set; }
        public string CONTROL_TYPE { get; set; }
        public string VARFUNCTION { get; set; }

        /// <summary>Action and level: (action + 1) &lt;&lt; 8, plus the PortLevel in the low byte.</summary>
        public uint Param { get; set; }
        public uint Arge { get; set; }
        public uint ActTime { get; set; }
    }
}
