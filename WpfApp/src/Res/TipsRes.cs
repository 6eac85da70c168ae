namespace WpfApp.Res
{
    /// <summary>The texts of the preset dialog.</summary>
    public class TipsRes : ResTable<TipsRes>
    {
        public string ConfirmDeletePreset { get { return Text(); } }
        public string ConfirmDeletePreset2 { get { return Text(); } }
        public string DELPRESETBYCURRENT { get { return Text(); } }
        public string NoMatchFactor { get { return Text(); } }
        public string NoParams { get { return Text(); } }
        public string PasswordError { get { return Text(); } }
        public string ResidentPresetMessage1 { get { return Text(); } }
        public string ResidentPresetMessage3 { get { return Text(); } }
        public string Tips { get { return Text(); } }
        public string TypeIsMismatch { get { return Text(); } }
    }
}
