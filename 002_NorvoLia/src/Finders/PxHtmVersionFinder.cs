/*
 * Applies the .html META-tag version lookup to files with the .htm extension.
 */
namespace NorvoLia.Finders
{
    public class PxHtmVersionFinder : PxHtmlVersionFinder
    {
        public override string Extension { get { return PxVersionFinderDefines.HTM; } }
    }
}
