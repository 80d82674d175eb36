/*
 * Looks up text by identifier with string arguments, and selects the language by identifier.
 */
namespace Delta.UserInterface.I18n
{
    public interface ILocalization
    {
        string GetText(string identifier, params string[] args);

        void SetLanguageByIdentifer(string languageIdentifier);
    }
}
