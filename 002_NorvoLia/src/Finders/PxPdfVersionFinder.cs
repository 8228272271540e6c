/*
 * Registers the .pdf extension but reports no version; FindVersion always returns an empty string.
 */
namespace NorvoLia.Finders
{
    class PxPdfVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.PDF; } }

        public string FindVersion(string file)
        {
            return (string.Empty);
        }
    }
}
