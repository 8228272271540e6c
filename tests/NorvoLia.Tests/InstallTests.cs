/*
 * Tests of the install run. Install starts a worker that copies the published files to a
 * destination and asks for desktop and start menu shortcuts, optionally after a prepare step on
 * the worker. Files(-4) holds the files reported as copied, and Files(-3) the failed ones with
 * their messages. Dispose removes the start menu shortcut, its group when left empty, the install
 * key and the desktop variable.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NorvoLia.Data;
using Xunit;

namespace NorvoLia.Tests
{
    public class InstallTests : FolderTestBase
    {
        private TestWorker Install(string destination, Action<TestWorker> prepare = null)
        {
            TestWorker worker = new TestWorker("");
            if (prepare != null) prepare(worker);
            return worker.Run(w => { w.AppName = AppName; w.DestinationFolder = destination; w.CreateDesktopShortcut = true; w.CreateStartMenuShortcut = true; w.StartInstall(); });
        }

        private string StartMenuGroup
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + Path.DirectorySeparatorChar + "Velrazo"; }
        }

        public override void Dispose()
        {
            if (Directory.Exists(StartMenuGroup))
            {
                File.Delete(Path.Combine(StartMenuGroup, AppName + ".lnk"));
                // The group folder is removed only when empty, so entries of other programs stay.
                if (!Directory.EnumerateFileSystemEntries(StartMenuGroup).Any())
                    Directory.Delete(StartMenuGroup);
            }
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Velrazo\" + AppName, false);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
            base.Dispose();
        }

        [Fact]
        public void InstallCopiesTheFilesWritesTheShortcutAndTheInstallKey()
        {
            Publish(Folder("new", "a.mem", "VER 1.1", "sub/deep/b.var", "VAR 2.0", AppName + ".exe", "program"));
            string desktop = Folder("desktop");
            // The desktop shortcut is expected in this folder under Root.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            string installed = Path.Combine(Root, "installed");

            TestWorker worker = Install(installed);

            // UpdateData is matched by its prefix alone; the rest of the tree is the three
            // published files with their contents.
            Assert.Equal(new[] { AppName + ".exe=program", "UpdateData.xml", "a.mem=VER 1.1", "sub/deep/b.var=VAR 2.0" }, Tree(installed).Select(f => f.StartsWith("UpdateData") ? "UpdateData.xml" : f));
            // UpdateData is not counted among the copied files.
            Assert.Equal(3, worker.Files(-4).Count);
            // The saved shortcut holds a TargetPath line, so its target can be read back.
            Assert.Contains("TargetPath=" + Path.Combine(installed, AppName + ".exe"), File.ReadAllLines(Path.Combine(desktop, AppName + ".lnk")));
            Assert.Contains("Create desktop shortcut...Ok\n", worker.Text);
            Assert.Contains("Create start menu shortcut...Ok\n", worker.Text);
            Assert.Contains("TargetPath=" + Path.Combine(installed, AppName + ".exe"), File.ReadAllLines(Path.Combine(StartMenuGroup, AppName + ".lnk")));
            Assert.Equal(installed, PxRegistryManager.ReadInstallKey(AppName));
            Assert.EndsWith("Terminated\n", worker.Text);
        }

        [Fact]
        public void InstallRefusesOutsidePathsAndReportsMissingFiles()
        {
            Folder(Path.Combine(SourceFolder, "Update"), "ok.mem", "VER 1");
            // The update data is written by hand: ../evil.mem climbs out of the application folder
            // and gone.mem has no file, so only ok.mem is copied.
            Folder(SourceFolder, "evil.mem", "VER 1", "UpdateData.xml",
                "<UpdateData><Dir Name=\"$(AppPath)\"><File Name=\"ok.mem\" Version=\"1\"/><File Name=\"../evil.mem\" Version=\"1\"/><File Name=\"gone.mem\" Version=\"1\"/></Dir></UpdateData>");
            string installed = Path.Combine(Root, "installed");

            TestWorker worker = Install(installed);

            Assert.Equal(new[] { AppPath("ok.mem") }, worker.Files(-4).Keys);
            Assert.Equal("Destination path is outside the application folder", worker.Files(-3)[AppPath("../evil.mem")]);
            Assert.True(worker.Files(-3).ContainsKey(AppPath("gone.mem")));
            Assert.False(File.Exists(Path.Combine(Root, "evil.mem")));
            Assert.True(File.Exists(Path.Combine(installed, "ok.mem")));
        }

        [Fact]
        public void InstallOntoAFileEnds()
        {
            Publish(Folder("new", "a.mem", "VER 1.1"));
            // The install destination already exists as a file, so creating the folder fails and
            // the run ends at that step, leaving the file's content untouched.
            string file = Path.Combine(Folder("blocked", "installed", "a file"), "installed");

            TestWorker worker = Install(file);

            Assert.EndsWith("Create folder for the installation...", worker.Text);
            Assert.Equal("a file", File.ReadAllText(file));
        }

        [Fact]
        public void StopLeavesTheRemainingFilesUncopied()
        {
            Publish(Folder("new", Enumerable.Range(0, 60).SelectMany(i => new[] { "f" + i + ".mem", "VER 1." + i }).ToArray()));
            string installed = Path.Combine(Root, "installed");

            // Each report with code -2 calls Stop, so some but not all of the 60 files get copied;
            // the files on disk must match the ones reported as copied.
            TestWorker worker = Install(installed, w => w.OnReport = (code, state) => { if (code == -2) w.Stop(); });

            int copied = Directory.GetFiles(installed, "*.mem").Length;
            Assert.InRange(copied, 1, 59);
            Assert.Equal(copied, worker.Files(-4).Count);
        }
    }
}
