namespace DevOperate
{
    public static class ConnectHelper
    {
        /// <summary>Whether equipment names a serial port ("COM3").</summary>
        public static bool IsSerialPort(string equipment)
        {
            return equipment != null && equipment.StartsWith("COM", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
