/*
 * Pairs a file extension with a routine that extracts a version string from files of that kind.
 */
namespace NorvoLia.Finders
{
    public interface INorvoLiaVersionFinder
    {
        string Extension { get; }

        string FindVersion(string file);
    }
}
