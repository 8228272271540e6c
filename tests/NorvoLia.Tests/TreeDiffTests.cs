/*
 * Tests NorvoLiaTree save and load, NorvoLiaDiff update decisions, and case handling in
 * NorvoLiaFileNodesCollection. Files builds a flat root named APP_PATH_DEF from name and version
 * pairs and fills a collection, so its keys match AppPath. Names reduces diff results to sorted
 * file names for comparison.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorvoLia.Data;
using Xunit;

namespace NorvoLia.Tests
{
    public class TreeDiffTests : FolderTestBase
    {
        private static NorvoLiaFileNodesCollection Files(params string[] nameVersions)
        {
            NorvoLiaFolderNode root = new NorvoLiaFolderNode();
            root.Name = NorvoLiaTree.APP_PATH_DEF;
            for (int i = 0; i < nameVersions.Length; i += 2) root.Childs.Add(nameVersions[i], nameVersions[i + 1]);
            NorvoLiaFileNodesCollection files = new NorvoLiaFileNodesCollection();
            files.Fill(root);
            return files;
        }

        private static string[] Names(IEnumerable<NorvoLiaDiffNode> nodes)
        {
            // Only the file name is kept, so results compare without the root prefix.
            return nodes.Select(n => Path.GetFileName(n.FullPath)).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void TreeSavedIsLoadedBack()
        {
            string folder = Folder("app", "a.mem", "VER 1.0", "sub/deep/b.var", "VAR 2.0", "sub/c.txt", "x");
            NorvoLiaTree tree = new NorvoLiaTree();
            tree.ParseFolder(folder);
            string file = Path.Combine(Root, "UpdateData.xml");

            tree.Save(file);
            NorvoLiaTree loaded = new NorvoLiaTree();

            Assert.True(loaded.Load(file));
            // A parsed root is named by its folder path. The trees' text matches only once this
            // root is renamed to APP_PATH_DEF.
            Assert.Equal(folder, tree.Root.Name);
            tree.Root.Name = NorvoLiaTree.APP_PATH_DEF;
            Assert.Equal(tree.ToString(), loaded.ToString());
            NorvoLiaFileNodesCollection files = new NorvoLiaFileNodesCollection();
            files.Fill(loaded.Root);
            Assert.Equal("2.0", files[AppPath("sub/deep/b.var")].Version);
        }

        [Fact]
        public void LoadOfAMissingOrBrokenFileFails()
        {
            Assert.False(new NorvoLiaTree().Load(Path.Combine(Root, "missing.xml")));
            // The Dir element is never closed, so the XML cannot be read.
            File.WriteAllText(Path.Combine(Root, "broken.xml"), "<UpdateData><Dir Name=\"x\">");
            Assert.False(new NorvoLiaTree().Load(Path.Combine(Root, "broken.xml")));
        }

        [Fact]
        public void DiffDecisions()
        {
            // The server has 11 entries; the local side has 10, because "missing" is absent there.
            NorvoLiaFileNodesCollection server = Files("newer", "1.1", "older", "1.1", "equal", "1.0", "longer", "1.0.1", "shorter", "1.0", "missing", "1.0", "single", "4", "nolocal", "2.0", "bothempty", "", "unknown", "-1", "lettered", "1.1");
            NorvoLiaFileNodesCollection local = Files("newer", "1.0", "older", "1.2", "equal", "1.0", "longer", "1.0", "shorter", "1.0.1", "single", "5", "nolocal", "", "bothempty", "", "unknown", "1.0", "lettered", "1.0b");
            NorvoLiaDiff diff = new NorvoLiaDiff();

            // "single" is listed although the server's 4 is below the local 5, while "shorter"
            // (1.0 against 1.0.1) and "older" are not.
            NorvoLiaDiffNodesCollection upd = diff.CheckUpdate(server, local, false);

            // A part that is no number counts as a missing one: "1.0b" is older than "1.1".
            Assert.Equal(new[] { "lettered", "longer", "missing", "newer", "nolocal", "single", "unknown" }, Names(upd));
            // A file absent locally gets an empty current version.
            Assert.Equal("", upd.Single(n => n.FullPath.EndsWith("missing")).CurrVersion);
            Assert.Equal(11, diff.CheckList.Count);

            // With the flag set, "unknown" (server version -1) leaves the result and CheckList
            // drops from 11 to 9 entries.
            upd = diff.CheckUpdate(server, local, true);

            Assert.Equal(new[] { "lettered", "longer", "missing", "newer", "nolocal", "single" }, Names(upd));
            Assert.Equal(9, diff.CheckList.Count);
        }

        [Fact]
        public void FileNodesLookUpsIgnoreCase()
        {
            NorvoLiaFileNodesCollection files = Files("Data.MEM", "1.0");
            string key = AppPath("Data.MEM");
            string other = AppPath("data.mem");

            // The indexer finds the entry despite different case, while ContainsKey matches case
            // only when its flag is false.
            Assert.Equal("1.0", files[other].Version);
            Assert.True(files.ContainsKey(other, true));
            Assert.False(files.ContainsKey(other, false));
            // Setting through the differently cased key replaces the existing entry and keeps its
            // original key.
            files[other] = new NorvoLiaNode("data.mem", "2.0");
            Assert.Equal(key, files.Keys.Single());
            Assert.Equal("2.0", files[key].Version);
            Assert.Throws<KeyNotFoundException>(() => files[AppPath("none.mem")]);
        }
    }
}
