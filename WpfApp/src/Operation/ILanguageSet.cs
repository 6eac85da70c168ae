namespace WpfApp.Operation
{
    /// <summary>A window that says when it sets its texts.</summary>
    public interface ILanguageSet
    {
        ELanguageSetType GetLanguageType { get; }
    }
}
