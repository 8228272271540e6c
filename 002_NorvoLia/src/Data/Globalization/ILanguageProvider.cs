/*
 * Exposes the available LanguageDef entries, the default and current one, and lookup by name.
 */
namespace NorvoLia.Data.Globalization
{
    public interface ILanguageProvider
    {
        LanguageDef[] Languages { get; }
        LanguageDef DefaultLanguage { get; }
        LanguageDef CurrentLanguage { get; set; }
        LanguageDef Find(string name);
    }
}
