/*
 * Tests the HTML help manager. The test class is itself the IPxHelpProvider, so messages the
 * manager logs land in _log. Page writes small HTML pages, whose title and meta tags carry ID,
 * ParentID, OrderID, HelpKeyword and InToc values, into a per-test temporary folder. Load creates
 * the manager by provider name, attaches the provider and initializes from that folder. Titles
 * flattens the table of contents to text like "Home(Setup)" so the whole tree is checked in one
 * assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velrazo.Help;
using Xunit;

namespace Velrazo.Help.Tests
{
    public class HelpManagerTests : IDisposable, IPxHelpProvider
    {
        /// <summary>
        /// Unique per instance; Dispose deletes it with its contents.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pxhelp_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> _log = new List<string>();

        public HelpManagerTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Keeps only the message and ignores the exception, so tests assert on logged text.
        /// </summary>
        void IPxHelpProvider.Log(string message, Exception ex)
        {
            _log.Add(message);
        }

        private string Page(string file, string title, params string[] metas)
        {
            // Each meta argument is split at '=', so "ParentID=home" becomes a meta named ParentID
            // with content home. Only the first two parts are used, and a repeated name gives
            // repeated tags.
            string head = "<title>" + title + "</title>" + string.Concat(metas.Select(m => "<meta name=\"" + m.Split('=')[0] + "\" content=\"" + m.Split('=')[1] + "\">"));
            string path = Path.Combine(_folder, file);
            File.WriteAllText(path, "<html><head>" + head + "</head><body><p>" + title + "</p></body></html>");
            return path;
        }

        private IPxHelpManager Load()
        {
            IPxHelpManager manager = PxHelpManagerFactory.CreateHelpManager("HTML");
            // Set before Initialize so parse messages reach _log.
            manager.Provider = this;
            Assert.True(manager.Initialize(_folder, false));
            return manager;
        }

        private static string Titles(PxHelpTocItemCollection nodes)
        {
            // Recurses into children: siblings are joined by commas in table order, and a node's
            // children follow in parentheses.
            return string.Join(",", nodes.Select(n => n.HelpItem.Title + (n.Nodes.Count > 0 ? "(" + Titles(n.Nodes) + ")" : "")));
        }

        [Fact]
        public void CreateHelpManagerByProviderName()
        {
            Assert.NotNull(PxHelpManagerFactory.CreateHelpManager("HTML"));
            // The provider name is matched with case, so "html" gives no manager.
            Assert.Null(PxHelpManagerFactory.CreateHelpManager("html"));
            Assert.Null(PxHelpManagerFactory.CreateHelpManager("CHM"));
        }

        [Fact]
        public void InitializeLoadsItemsContentsAndKeywords()
        {
            Page("home.htm", "Home", "ID=home", "OrderID=0", "HelpKeyword=start");
            Page("setup.htm", "Setup", "ID=setup", "ParentID=home", "OrderID=1", "HelpKeyword=start", "HelpKeyword=install");

            IPxHelpManager manager = Load();

            Assert.Equal(_folder, manager.HelpPath);
            Assert.Equal(2, manager.Items.Count);
            Assert.Equal("Home(Setup)", Titles(manager.Toc.Nodes));
            Assert.Equal("Setup", manager.Toc.FindItem("setup").HelpItem.Title);
            // Both pages share the keyword "start"; the order of the entries is not fixed here, so
            // titles are sorted before comparing.
            Assert.Equal(new[] { "Home", "Setup" }, manager.Keywords["start"].Select(k => k.Item.Title).OrderBy(t => t));
            Assert.Equal("Setup", manager.Keywords["install"].Single().Item.Title);
            Assert.Empty(_log);

            // Loading again replaces what the first load gave.
            Assert.True(manager.Initialize(_folder, false));
            // Two items, not four, show the second load does not add to the first.
            Assert.Equal(2, manager.Items.Count);
            Assert.Equal("Home(Setup)", Titles(manager.Toc.Nodes));
        }

        [Fact]
        public void PagesWithParseErrorsWithoutMetaOrHiddenAreLeftOut()
        {
            Page("ok.htm", "Ok", "ID=ok");
            Page("hidden.htm", "Hidden", "ID=hidden", "InToc=false");
            Page("nometa.htm", "NoMeta");
            // The paragraph is closed by </div>, which is the parse error expected in the log.
            File.WriteAllText(Path.Combine(_folder, "broken.htm"), "<html><head><meta name=\"ID\" content=\"broken\"></head><body><p>x</div></body></html>");

            IPxHelpManager manager = Load();

            // The hidden page and the page without metas are missing from Items too, not only from
            // the table.
            Assert.Equal("Ok", manager.Items.Single().Title);
            Assert.Equal("Ok", Titles(manager.Toc.Nodes));
            // Exactly one message, naming the mismatched tag of the broken page.
            Assert.Contains("<div>", Assert.Single(_log));
        }

        [Fact]
        public void ContentsAreOrderedUnderTheirParents()
        {
            Page("home.htm", "Home", "ID=home", "OrderID=1");
            Page("c.htm", "C", "ID=c", "ParentID=home", "OrderID=3");
            // "first" sorts as 0, ahead of B (2) and C (3).
            Page("a.htm", "A", "ID=a", "ParentID=home", "OrderID=first");
            Page("b.htm", "B", "ID=b", "ParentID=home", "OrderID=2");
            // The parent ID matches no page, so Orphan is placed at the top level after home.
            Page("orphan.htm", "Orphan", "ID=orphan", "ParentID=missing", "OrderID=2");
            Page("zcopy.htm", "Copy", "ID=home", "OrderID=0");

            IPxHelpManager manager = Load();

            // "first" is no number and counts as 0; of the two pages with ID home, the first
            // loaded has the one node.
            string home = manager.Items.First(i => i.ID == "home").Title;
            Assert.Equal(home + "(A,B,C),Orphan", Titles(manager.Toc.Nodes));
            // Both pages with ID home stay in Items, although only one has a node in the table.
            Assert.Equal(6, manager.Items.Count);
        }

        [Fact]
        public void MissingFolderGivesFalse()
        {
            IPxHelpManager manager = PxHelpManagerFactory.CreateHelpManager("HTML");
            Assert.False(manager.Initialize(Path.Combine(_folder, "missing"), false));
            // A failed Initialize leaves HelpPath empty; no provider is set here.
            Assert.Equal("", manager.HelpPath);
        }

        [Fact]
        public void ShowMakesTheTopicCurrentByIdOrFile()
        {
            Page("home.htm", "Home", "ID=home");
            string setup = Page("setup.htm", "Setup", "ID=setup", "ParentID=home");
            IPxHelpManager manager = Load();
            List<string> changed = new List<string>();
            manager.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            manager.Show("home");
            Assert.Equal("Home", manager.CurrentItem.Title);

            // Show also accepts a page's full file path instead of its ID.
            manager.Show(setup);
            Assert.Equal("Setup", manager.CurrentItem.Title);

            manager.Show("unknown");
            Assert.Equal("Setup", manager.CurrentItem.Title);
            // The unknown ID neither changed the current item nor raised an event, so only two
            // changes are recorded.
            Assert.Equal(new[] { "CurrentItem", "CurrentItem" }, changed);
        }
    }
}
