namespace NorvoLia.Data.Globalization
{
}
