/*
 * Supports the update tests with two helpers. TestWorker runs the real update worker but records
 * each progress report in a list and can forward it to a callback. It does not raise the
 * completion event; it sets a wait handle instead, so Run can start the work and block until the
 * worker ends. FolderTestBase gives each test instance its own temporary root and application
 * name. It builds folders from name and content pairs, and it publishes a version folder as a
 * saved tree plus copied files. Dispose deletes the temporary root and any published source
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NorvoLia.Data;
using Xunit;

namespace NorvoLia.Tests
{
    /// <summary>
    /// A real PxFileUpdateWorker whose progress messages are recorded instead of being sent to a
    /// dispatcher (Mono has no Dispatcher.Invoke), and whose end is signalled.
    /// </summary>
    public class TestWorker : PxFileUpdateWorker
    {
        /// <summary>
        /// Starts unset. Only RaiseRunWorkerCompleted sets it, and Run resets it before each start.
        /// </summary>
        private readonly ManualResetEvent _done = new ManualResetEvent(false);
        /// <summary>
        /// The key is the reported percentage or code and the value is the state object. Text reads
        /// the string values, and Files reads the entries with one code as NodeData.
        /// </summary>
        public readonly List<KeyValuePair<int, object>> Reports = new List<KeyValuePair<int, object>>();
        /// <summary>
        /// Optional callback, called after the report is recorded, on the thread that reported.
        /// </summary>
        public Action<int, object> OnReport;

        public TestWorker(string type) : base(type)
        {
        }

        public override void ReportProgress(int percentage, object state)
        {
            // The list itself serves as the lock, and entries keep the order in which the calls
            // took it.
            lock (Reports) Reports.Add(new KeyValuePair<int, object>(percentage, state));
            if (OnReport != null) OnReport(percentage, state);
        }

        /// <summary>
        /// The base method is not called, so nothing else sees completion; this only releases the
        /// wait in Run.
        /// </summary>
        protected override void RaiseRunWorkerCompleted(WPFBackgroundWorkerEventArgs e)
        {
            _done.Set();
        }

        public TestWorker Run(Action<PxFileUpdateWorker> start)
        {
            // A signal left over from an earlier Run would otherwise end the next wait at once.
            _done.Reset();
            start(this);
            // Waits up to 60000 ms; a timeout returns false and fails the test with this message.
            Assert.True(_done.WaitOne(60000), "the worker did not end");
            return this;
        }

        public string Text
        {
            // Joins string states in recorded order with no separator, skipping non-string states
            // such as NodeData.
            get { return string.Concat(Reports.Where(r => r.Value is string).Select(r => (string)r.Value)); }
        }

        /// <summary>Messages of the files reported with the given code (-3 failed, -4 copied).</summary>
        public Dictionary<string, string> Files(int code)
        {
            // Every entry with this code must carry a NodeData or the cast throws, and two entries
            // with the same FullPath make ToDictionary throw.
            return Reports.Where(r => r.Key == code).Select(r => (NodeData)r.Value).ToDictionary(d => d.Node.FullPath, d => d.Message);
        }
    }

    /// <summary>
    /// Runs in the test output folder, where the finder plug-ins are, with a lower-case temporary
    /// folder for the installed files and a local update source under web/file_download.
    /// </summary>
    public abstract class FolderTestBase : IDisposable
    {
        /// <summary>
        /// Unique per instance, so tests never share installed files; the constructor creates it.
        /// </summary>
        protected readonly string Root = Path.Combine(Path.GetTempPath(), "norvolia_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// "APP" plus the first 8 hex digits of a new GUID in upper case, for example APP1A2B3C4D,
        /// naming this test's source folder.
        /// </summary>
        protected readonly string AppName = "APP" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

        protected FolderTestBase()
        {
            // Process-wide; SourceFolder and Dispose resolve web/file_download against this
            // directory.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Directory.CreateDirectory(Root);
        }

        protected virtual string SourceFolder
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "web", "file_download", AppName); }
        }

        protected static string AppPath(string relative)
        {
            // Builds keys in the form that file node collections use for a root named
            // APP_PATH_DEF, as the tests index them.
            return Path.Combine(NorvoLiaTree.APP_PATH_DEF, relative);
        }

        protected string Folder(string name, params string[] files)
        {
            string folder = Path.Combine(Root, name);
            Directory.CreateDirectory(folder);
            // Arguments alternate file name and content, so Folder("v1", "sub/a.mem", "x") writes
            // Root/v1/sub/a.mem containing "x".
            for (int i = 0; i < files.Length; i += 2)
            {
                string file = Path.Combine(folder, files[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, files[i + 1]);
            }
            return folder;
        }

        /// <summary>Publishes a version: its UpdateData.xml and, under Update, its files.</summary>
        protected void Publish(string version)
        {
            NorvoLiaTree tree = new NorvoLiaTree();
            tree.InsertNoVersioned = true;
            tree.ParseFolder(version);
            Directory.CreateDirectory(SourceFolder);
            tree.Save(Path.Combine(SourceFolder, "UpdateData.xml"));
            foreach (string file in Directory.GetFiles(version, "*", SearchOption.AllDirectories))
            {
                // Cuts the version folder and its separator, so version/sub/a.mem is copied to
                // SourceFolder/Update/sub/a.mem.
                string dest = Path.Combine(SourceFolder, "Update", file.Substring(version.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(file, dest);
            }
        }

        protected static string[] Tree(string folder)
        {
            // Each entry is "relative=content", sorted ordinally so two folders compare equal
            // whatever order the listing returns.
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(folder.Length + 1) + "=" + File.ReadAllText(f)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        public virtual void Dispose()
        {
            Directory.Delete(Root, true);
            // Same path as SourceFolder's default, built from the current directory that the
            // constructor set.
            string local = Path.Combine(Directory.GetCurrentDirectory(), "web", "file_download", AppName);
            if (Directory.Exists(local)) Directory.Delete(local, true);
        }
    }
}
