/*
 * Contract for applying a language and fetching text by key.
 */
namespace WpfApp.Operation
{
    internal interface ILanguage
    {
        void SetLanguage();
        string GetText(string key);
    }
}
