/*
 * Tests of the update worker's check and info runs against folders on disk. Installed builds a
 * folder of versioned files, and in the check tests Publish offers another set. Check lists only
 * files whose version changed or that are new; info reads the versions of the installed files.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace NorvoLia.Tests
{
    public class CheckInfoTests : FolderTestBase
    {
        private string Installed()
        {
            return Folder("installed", "a.mem", "VER 1.0", "sub/b.var", "VAR 2.0", "c.css", "/* {VERSION 1.5} */", "readme.txt", "text");
        }

        [Fact]
        public void CheckListsTheFilesToUpdate()
        {
            string installed = Installed();
            Publish(Folder("new", "a.mem", "VER 1.1", "sub/b.var", "VAR 2.0", "sub/d.var", "VAR 1.0", "c.css", "/* {VERSION 1.4} */", "readme.txt", "text"));

            TestWorker worker = new TestWorker("").Run(w => { w.AppName = AppName; w.DestinationFolder = installed; w.StartCheck(); });

            Assert.EndsWith("Check terminated\n", worker.Text);
            Assert.True(File.Exists(Path.Combine(installed, "UpdateData.xml")));
            // b.var keeps 2.0 and c.css goes from 1.5 to 1.4, so neither is listed; d.var is new
            // and has an empty current version.
            Assert.Equal(new[] { AppPath("a.mem") + " 1.0>1.1", AppPath("sub/d.var") + " >1.0" },
                worker.UpdateFiles.Select(n => n.FullPath + " " + n.CurrVersion + ">" + n.NewVersion).OrderBy(s => s));
        }

        [Fact]
        public void CheckWithoutUpdateDataFails()
        {
            TestWorker worker = new TestWorker("").Run(w => { w.AppName = AppName; w.DestinationFolder = Installed(); w.StartCheck(); });

            // Without published update data the check ends in failure and UpdateFiles stays null.
            Assert.EndsWith("...Failed\n", worker.Text);
            Assert.Null(worker.UpdateFiles);
        }

        [Fact]
        public void InfoListsTheInstalledFilesWithTheirVersions()
        {
            string installed = Installed();

            TestWorker worker = new TestWorker("").Run(w => { w.AppName = AppName; w.DestinationFolder = installed; w.StartInfo(); });

            // A file whose version cannot be read, such as readme.txt, is listed with -1.
            Assert.Equal(new[] { AppPath("a.mem") + " 1.0", AppPath("c.css") + " 1.5", AppPath("readme.txt") + " -1", AppPath("sub/b.var") + " 2.0" },
                worker.UpdateFiles.Select(n => n.FullPath + " " + n.CurrVersion).OrderBy(s => s));

            // The same worker runs again once it has ended.
            Assert.True(SpinWait.SpinUntil(() => !worker.Running, 10000));
            // Reports are cleared so Text holds only the second run's output.
            worker.Reports.Clear();
            worker.Run(w => w.StartInfo());
            Assert.EndsWith("Read files versions...Ok\n", worker.Text);
        }
    }
}
