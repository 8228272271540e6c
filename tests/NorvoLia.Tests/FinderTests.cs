/*
 * Tests of the version finders. PxFindersCollection gives a finder per file extension, and
 * FindVersion reads a version string from a file's content. It returns an empty string when no
 * version is found or the file is missing. Version writes content to a new, uniquely named file
 * under Root and asks that extension's finder; Missing asks about a path that does not exist.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using NorvoLia.Data;
using NorvoLia.Finders;
using Xunit;

namespace NorvoLia.Tests
{
    public class FinderTests : FolderTestBase
    {
        private string Version(string ext, string content)
        {
            string file = Path.Combine(Root, "f" + Guid.NewGuid().ToString("N") + ext);
            File.WriteAllText(file, content);
            return PxFindersCollection.Instance.GetFinder(ext).FindVersion(file);
        }

        private static string Missing(string ext)
        {
            return PxFindersCollection.Instance.GetFinder(ext).FindVersion("/no/such/file" + ext);
        }

        [Fact]
        public void EveryFileTypeHasItsFinderPlugIn()
        {
            // The public static fields of PxVersionFinderDefines are taken as the list of
            // extensions; there must be twenty of them.
            string[] exts = typeof(PxVersionFinderDefines).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (string)f.GetValue(null)).ToArray();

            Assert.Equal(20, exts.Length);
            // A DLL that is no assembly beside the plug-ins is passed over.
            string native = Path.Combine(Directory.GetCurrentDirectory(), "native.dll");
            // The text file named as a DLL sits beside the plug-ins, so Init meets a file it
            // cannot load as an assembly; finally removes it even if Init throws.
            File.WriteAllText(native, "not an assembly");
            try { PxFindersCollection.Instance.Init(Directory.GetCurrentDirectory()); }
            finally { File.Delete(native); }
            foreach (string ext in exts) Assert.Equal(ext, PxFindersCollection.Instance.GetFinder(ext).Extension);
            // An extension with no plug-in gives null.
            Assert.Null(PxFindersCollection.Instance.GetFinder(".txt"));
        }

        [Fact]
        public void XmlFindersReadTheFirstVersionElement()
        {
            foreach (string ext in new[] { ".def", ".codegen", ".addin", ".hwcfg", ".lang", ".lib", ".snippet", ".vco" })
            {
                // Only the first Version element in document order counts, so 1.2 wins over the
                // later 9. XML with no Version element, or XML that does not parse, gives empty.
                Assert.Equal("1.2", Version(ext, "<Root><Info><Version>1.2</Version></Info><Version>9</Version></Root>"));
                Assert.Equal("", Version(ext, "<Root><Info/></Root>"));
                Assert.Equal("", Version(ext, "<Root><Version>1.2</Version>"));
                Assert.Equal("", Missing(ext));
            }
        }

        [Fact]
        public void AssemblyFindersReadTheAssemblyVersion()
        {
            string dll = typeof(INorvoLiaVersionFinder).Assembly.Location;
            // The test assembly's own version is read; a file that is no assembly gives empty for
            // both .dll and .exe.
            Assert.Equal("1.0.0.0", PxFindersCollection.Instance.GetFinder(".dll").FindVersion(dll));
            Assert.Equal("", Version(".dll", "not an assembly"));
            Assert.Equal("", Version(".exe", "not an assembly"));
            Assert.Equal("", Missing(".exe"));
        }

        [Fact]
        public void FirstLineSecondWordFinders()
        {
            // Only the first line is read and its second word taken, so "VER 3.1 build" gives 3.1
            // and a lone word gives empty. A .fnz line gives a version only when it carries the
            // bracketed tag.
            Assert.Equal("3.1", Version(".mem", "VER 3.1 build\nVER 4.0"));
            Assert.Equal("2.0", Version(".var", "VAR 2.0 x"));
            Assert.Equal("", Version(".var", "VAR"));
            Assert.Equal("", Missing(".mem"));
            Assert.Equal("2.1", Version(".fnz", "[VELRAZO IFS_FRAMEWORK] name 2.1"));
            Assert.Equal("", Version(".fnz", "name 2.1"));
            Assert.Equal("", Missing(".fnz"));
        }

        [Fact]
        public void MarkerFinders()
        {
            Assert.Equal("120", Version(".ngs", "//$Rev 120\n//$Rev 121"));
            // Only the first line is read, so a marker on the second line is missed.
            Assert.Equal("", Version(".ngs", "\n//$Rev 120"));
            // Underscores in the .inf marker come back as spaces. An ALLARM CODE first line
            // decides the result, so with no version on it the later marker is not used.
            Assert.Equal("1 2 3", Version(".inf", "x\n__$VERS_IFS$ 1_2_3, x"));
            Assert.Equal("4.0", Version(".inf", "ALLARM CODE X 4.0"));
            Assert.Equal("", Version(".inf", "ALLARM CODE X\n__$VERS_IFS$ 1_2_3, x"));
            Assert.Equal("", Missing(".inf"));
            // The braced .css marker matches whatever its case, and it needs its closing brace.
            Assert.Equal("1.2", Version(".css", "body {}\n/* {Version 1.2} */"));
            Assert.Equal("", Version(".css", "/* {VERSION 1.2 */"));
            Assert.Equal("", Missing(".css"));
            Assert.Equal("", Version(".pdf", "%PDF-1.4"));
        }

        [Fact]
        public void EdsFinderJoinsVersionAndRevision()
        {
            // Only keys inside the [FileInfo] section count, with version and revision joined by a
            // dot. With no revision the version stands alone, and spaces around the equals sign
            // stop the match.
            Assert.Equal("1.3", Version(".eds", "[Other]\nFileVersion=9\n[FileInfo]\nFileVersion=1\nFileRevision=3\n[End]\nFileRevision=8"));
            Assert.Equal("2", Version(".eds", "[FileInfo]\nFileVersion=2"));
            Assert.Equal("", Version(".eds", "[FileInfo]\nFileVersion = 2"));
            Assert.Equal("", Missing(".eds"));
        }

        [Fact]
        public void HtmlFindersReadTheVersionMetaInTheHead()
        {
            foreach (string ext in new[] { ".html", ".htm" })
            {
                // The Version meta counts only inside head, and only with a space before the
                // closing bracket.
                Assert.Equal("1.2", Version(ext, "<html>\n<head>\n<title>x</title>\n<meta name=\"Version\" content=\"1.2\" >\n</head>\n</html>"));
                Assert.Equal("", Version(ext, "<html>\n<meta name=\"Version\" content=\"1.2\" >\n<head>\n</head>\n</html>"));
                Assert.Equal("", Version(ext, "<html>\n<head>\n<meta name=\"Version\" content=\"1.2\">\n</head>\n</html>"));
                Assert.Equal("", Missing(ext));
            }
        }
    }
}
