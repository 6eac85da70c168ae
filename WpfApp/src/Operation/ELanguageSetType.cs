namespace WpfApp.Operation
{
    /// <summary>When a window sets its texts: Window and SettingForm windows do it as they are made.</summary>
    public enum ELanguageSetType
    {
        Window,
        SettingForm,
        Page
    }
}
