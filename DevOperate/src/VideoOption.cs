namespace DevOperate
{
    public static class VideoOption
    {
        /// <summary>How a device keeps its presets: in preset files (PC), or by the ISR protocol, which deletes a preset by saving its define.</summary>
        public enum ProtocolType
        {
            PC,
            ISR
        }
    }
}
