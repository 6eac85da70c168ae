namespace DevOperate
{
    /// <summary>A channel selection as the input page reads it (MainWindow._config.InCurChannel / OutCurChannel).</summary>
    public class InputParam
    {
        /// <summary>The first channel of the selection.</summary>
        public string _StartChan = "";
        /// <summary>The version the device reports for that channel ("Ver").</summary>
        public uint Ver;
        /// <summary>Whether the selected channel is one of the current device's own.</summary>
        public bool _IsMainDev;
    }
}
