/*
 * Runs the FTP update source against a pyftpdlib server started for each test on a free loopback
 * port. The server exposes a folder under Root, with the user and password PxFTPUpdater sends.
 * NORVOLIA_FTP_SOURCE carries the server's address. SourceFolder is moved inside the served tree,
 * so Publish lands where the server exposes it. Dispose clears the variable and the registry key,
 * stops the server and then lets the base class clean up.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using NorvoLia.Data;
using Xunit;

namespace NorvoLia.Tests
{
    /// <summary>
    /// The FTP update source against a real FTP server (Debian's python3-pyftpdlib) on this machine,
    /// with the user and password that PxFTPUpdater sends.
    /// </summary>
    public class FtpTests : FolderTestBase
    {
        private readonly Process _server;

        public FtpTests()
        {
            string served = Folder("ftp");
            // Port 0 lets the system pick a free port; the listener is stopped at once so the
            // server can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d " + served + " -u " + PxFTPUpdater.USER_NAME + " -P " + PxFTPUpdater.PASSWORD) { UseShellExecute = false, RedirectStandardError = true });
            // Standard error is read continuously so the redirected pipe cannot fill and block the
            // server.
            _server.ErrorDataReceived += (s, e) => { };
            _server.BeginErrorReadLine();
            // Polls every 100 ms until the server accepts a connection, and rethrows after the
            // 102nd refused attempt.
            for (int i = 0; ; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { if (i > 100) throw; Thread.Sleep(100); }
            }
            Environment.SetEnvironmentVariable("NORVOLIA_FTP_SOURCE", "ftp://127.0.0.1:" + port + "/web/file_download");
        }

        protected override string SourceFolder
        {
            // The server exposes this folder as /web/file_download/AppName.
            get { return Path.Combine(Root, "ftp", "web", "file_download", AppName); }
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("NORVOLIA_FTP_SOURCE", null);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Velrazo\" + AppName, false);
            _server.Kill();
            _server.WaitForExit();
            base.Dispose();
        }

        [Fact]
        public void CheckOverFtp()
        {
            string installed = Folder("installed", "a.mem", "VER 1.0", "sub/b.var", "VAR 2.0");
            Publish(Folder("new", "a.mem", "VER 1.0", "sub/b.var", "VAR 2.1"));

            TestWorker worker = new TestWorker("ftp").Run(w => { w.AppName = AppName; w.DestinationFolder = installed; w.StartCheck(); });

            Assert.EndsWith("Check terminated\n", worker.Text);
            // Only b.var changed version, so it is the single entry.
            Assert.Equal(AppPath("sub/b.var") + " 2.0>2.1", worker.UpdateFiles.Select(n => n.FullPath + " " + n.CurrVersion + ">" + n.NewVersion).Single());
        }

        [Fact]
        public void InstallOverFtpGoesOnPastAMissingFile()
        {
            Publish(Folder("new", "a.mem", "VER 1.0", "sub/deep/b.var", "VAR 2.0", "gone.mem", "VER 1.0"));
            // The file is removed from the published Update folder while the update data still
            // lists it, so its download fails and the other files still go on.
            File.Delete(Path.Combine(SourceFolder, "Update", "gone.mem"));
            string installed = Folder("installed", "gone.mem", "VER 0.9");

            TestWorker worker = new TestWorker("ftp").Run(w => { w.AppName = AppName; w.DestinationFolder = installed; w.StartInstall(); });

            // Ordinal ordering keeps the comparison independent of culture.
            Assert.Equal(new[] { AppPath("a.mem"), AppPath("sub/deep/b.var") }, worker.Files(-4).Keys.OrderBy(k => k, StringComparer.Ordinal));
            // Files(-3) maps each failed file to its message, which carries the server's 550
            // reply.
            Assert.Contains("550", worker.Files(-3)[AppPath("gone.mem")]);
            Assert.Equal("VAR 2.0", File.ReadAllText(Path.Combine(installed, "sub", "deep", "b.var")));
            // The failed download leaves the file that was there.
            Assert.Equal("VER 0.9", File.ReadAllText(Path.Combine(installed, "gone.mem")));
            Assert.False(File.Exists(Path.Combine(installed, "gone.mem.part")));
            Assert.EndsWith("Terminated\n", worker.Text);
        }
    }
}
