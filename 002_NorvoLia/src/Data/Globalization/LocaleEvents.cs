/*
 * Signatures for Locale's culture-changed and languages-updated notifications.
 */
namespace NorvoLia.Data.Globalization
{
    public delegate void CultureChanged(object sender, LocaleEventArgs e);
    public delegate void LanguagesUpdated(object sender, LocaleEventArgs e);
}
