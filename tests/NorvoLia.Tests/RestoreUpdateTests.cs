/*
 * Tests of restore points and updates. StartCreateRestore archives a folder into a zip under
 * OldVersions in the user's application data, and StartRestore puts such an archive back.
 * StartUpdate archives the current version before staging the changed files in a separate folder.
 * The last test drives PxFolderCopier directly and checks its events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorvoLia.Data;
using Xunit;

namespace NorvoLia.Tests
{
    public class RestoreUpdateTests : FolderTestBase
    {
        private string OldVersions
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppName, "OldVersions"); }
        }

        public override void Dispose()
        {
            // The whole AppName folder that holds OldVersions is deleted.
            if (Directory.Exists(OldVersions)) Directory.Delete(Path.GetDirectoryName(OldVersions), true);
            base.Dispose();
        }

        /// <summary>The archive that MainWindow's Restore hands the worker for the restore point chosen.</summary>
        private string RestoreFile()
        {
            // Single requires exactly one restore point folder, so each test may create only one
            // archive.
            return Path.Combine(Directory.GetDirectories(OldVersions).Single(), AppName + ".zip");
        }

        [Fact]
        public void RestorePointIsRestored()
        {
            string installed = Folder("installed", "a.mem", "VER 1.0", "sub/b.var", "VAR 2.0");
            string[] before = Tree(installed);
            new TestWorker("").Run(w => { w.AppName = AppName; w.SourceFolder = installed; w.StartCreateRestore(); });
            // Changing, adding and deleting files after the restore point shows the restore brings
            // back the exact tree, removing the added file too.
            File.WriteAllText(Path.Combine(installed, "a.mem"), "VER 9.0");
            File.WriteAllText(Path.Combine(installed, "sub", "new.var"), "VAR 1.0");
            File.Delete(Path.Combine(installed, "sub", "b.var"));

            TestWorker worker = new TestWorker("").Run(w => { w.AppName = AppName; w.DestinationFolder = installed; w.RestoreFile = RestoreFile(); w.StartRestore(); });

            Assert.EndsWith("restored\n", worker.Text);
            Assert.Equal(before, Tree(installed));
        }

        [Fact]
        public void RestoreFromAMissingArchiveFails()
        {
            string installed = Folder("installed", "a.mem", "VER 1.0");
            Directory.CreateDirectory(OldVersions);

            // The named archive does not exist, while OldVersions does.
            TestWorker worker = new TestWorker("").Run(w => { w.AppName = AppName; w.DestinationFolder = installed; w.RestoreFile = Path.Combine(Root, "none.zip"); w.StartRestore(); });

            Assert.Contains("...Failed\n", worker.Text);
        }

        [Fact]
        public void UpdateArchivesTheCurrentVersionAndStagesTheNewFiles()
        {
            string installed = Folder("installed", "a.mem", "VER 1.0", "sub/b.var", "VAR 2.0");
            Publish(Folder("new", "a.mem", "VER 1.1", "sub/b.var", "VAR 2.0", "sub/d.var", "VAR 1.0"));
            // A check run first yields the list of changed files that the update is then given.
            NorvoLiaDiffNodesCollection files = new TestWorker("").Run(w => { w.AppName = AppName; w.DestinationFolder = installed; w.StartCheck(); }).UpdateFiles;
            string[] current = Tree(installed);

            TestWorker worker = new TestWorker("").Run(w => { w.AppName = AppName; w.UpdateFiles = files; w.SourceFolder = installed; w.DestinationFolder = Path.Combine(installed, "_UpdateData"); w.StartUpdate(); });

            Assert.EndsWith("Terminated\n", worker.Text);
            // Only a.mem, whose version changed, and the new d.var are staged.
            Assert.Equal(new[] { "a.mem=VER 1.1", "sub/d.var=VAR 1.0" }, Tree(Path.Combine(installed, "_UpdateData")));
            string restored = Path.Combine(Root, "restored");
            System.IO.Compression.ZipFile.ExtractToDirectory(RestoreFile(), restored);
            // The archive made by the update holds the tree as it was before the update.
            Assert.Equal(current, Tree(restored));
        }

        [Fact]
        public void FolderCopierCopiesSubfoldersAndReportsEachFile()
        {
            string source = Folder("source", "a.mem", "VER 1.0", "sub/b.var", "VAR 2.0");
            string target = Path.Combine(Root, "target");
            PxFolderCopier copier = new PxFolderCopier();
            List<PxFileOperationEventArgs> events = new List<PxFileOperationEventArgs>();
            int count = 0;
            copier.FileCopyNumberChanged += (s, e) => count = e.FilesNumber;
            copier.FileCopyStateChanged += (s, e) => events.Add(e);

            Assert.True(copier.CopyFolder(source, target));

            Assert.Equal(Tree(source), Tree(target));
            Assert.Equal(2, count);
            // Each file raises StartCopy and then EndCopy with its index; the file in sub comes
            // first, at index 0.
            Assert.Equal(new[] { "0 StartCopy", "0 EndCopy", "1 StartCopy", "1 EndCopy" }, events.Select(e => e.FileIndex + " " + e.State));
            Assert.Equal(Path.Combine(target, "sub", "b.var"), events[0].Filename);
        }
    }
}
