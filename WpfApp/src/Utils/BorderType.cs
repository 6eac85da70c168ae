namespace WpfApp.Utils
{
    /// <summary>The borders the main window shows (MainWindow.BorderType).</summary>
    public enum BorderType
    {
        Normal,
        Setting
    }
}
