namespace WpfApp.Operation
{
    /// <summary>A window with message texts to set as it is made.</summary>
    public interface ILanguageMestext
    {
        void SetMestext();
    }
}
