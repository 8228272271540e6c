/*
 * Extension constants returned by each finder's Extension property; each is lowercase with a
 * leading dot, e.g. ".dll", so callers pairing a file with its finder compare against these exact
 * strings.
 */
namespace NorvoLia.Finders
{
    public class PxVersionFinderDefines
    {
        public const string DEF = ".def";
        public const string DLL = ".dll";
        public const string EDS = ".eds";
        public const string EXE = ".exe";
        public const string FNZ = ".fnz";
        public const string HWCFG = ".hwcfg";
        public const string INF = ".inf";
        public const string LANG = ".lang";
        public const string MEM = ".mem";
        public const string VAR = ".var";
        public const string VCO = ".vco";
        public const string CODEGEN = ".codegen";
        public const string ADDIN = ".addin";
        public const string NGS = ".ngs";
        public const string LIB = ".lib";
        public const string PDF = ".pdf";
        public const string SNIPPET = ".snippet";
        /// <summary>
        /// HTM and HTML are separate entries; PxHtmVersionFinder reuses the HTML META-tag parsing
        /// under the shorter extension.
        /// </summary>
        public const string HTM = ".htm";
        public const string HTML = ".html";
        public const string CSS = ".css";

    }
}
