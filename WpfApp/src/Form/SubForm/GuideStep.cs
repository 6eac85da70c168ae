namespace WpfApp.Form.SubForm
{
    /// <summary>The steps of the setup guide (0: no guide running).</summary>
    public enum GuideStep
    {
        SettingCamra = 1
    }
}
