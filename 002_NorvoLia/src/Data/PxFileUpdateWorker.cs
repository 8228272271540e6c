/*
 * Runs one of six file jobs for an application on the background worker: checking for updates,
 * installing, updating, creating a zip restore point, restoring from that zip, and listing the
 * installed file versions. Each Start method does nothing while Running is set. Otherwise it
 * attaches its own DoWork handler and the shared completion handler, sets the flag that is later
 * copied into the completion arguments, and starts. Every DoWork handler detaches itself before
 * each return, so a later Start runs only its own job. Check and Info fill UpdateFiles, Update
 * needs it filled first, and Install fills it itself. Remote files are read through the
 * IFileUpdater picked by type.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;

namespace NorvoLia.Data
{
	public class PxFileUpdateWorker : PxWPFBackgroundWorker
	{
		/// <summary>
		/// Updater created in the constructor and used by every job for remote paths, directory
		/// creation and copies; its abort event is forwarded as a progress message.
		/// </summary>
		protected IFileUpdater	 _fu = null;
		/// <summary>
		/// Set by each Start method and copied into the completion arguments by
		/// RaiseRunWorkerCompleted; only StartUpdate sets it to false.
		/// </summary>
		protected bool				 _upd = false;

		/// <summary>
		/// An empty type makes the factory return the local-folder updater.
		/// </summary>
		public PxFileUpdateWorker() : this("")
		{
		}

		public PxFileUpdateWorker(string type) : base()
		{
			_fu = PxFileUpdaterFactory.CreateUpdater(type);
			// Of the four subscribed events, only OperationAborted leads to a report; the other
			// handlers are empty.
			_fu.OperationStarted += new OperationStarted(_fu_OperationStarted);
			_fu.OperationClosed += new OperationClosed(_fu_OperationClosed);
			_fu.OperationAborted += new OperationAborted(_fu_OperationAborted);
			_fu.UpdateProgress += new UpdateProgress(_fu_UpdateProgress);
			// Starts null so that Update returns without doing anything until Check or Install has
			// filled the list.
			UpdateFiles = null;
		}

		public string AppName { get; set; }
		/// <summary>
		/// Folder zipped into the restore point by Update and CreateRestore; the remote side comes
		/// from the updater's own SourceFolder instead.
		/// </summary>
		public string SourceFolder { get; set; }
		/// <summary>
		/// Local application folder: it is scanned by Check and Info, written by Install and
		/// Update, and cleared then refilled by Restore.
		/// </summary>
		public string DestinationFolder { get; set; }
		/// <summary>
		/// Zip archive that Restore extracts into DestinationFolder.
		/// </summary>
		public string RestoreFile { get; set; }
		/// <summary>
		/// Files to copy; it is set by Check, Install and Info and read by Update and Install.
		/// </summary>
		public NorvoLiaDiffNodesCollection	UpdateFiles { get; set; }
		public bool CreateDesktopShortcut { get; set; }
		public bool CreateStartMenuShortcut { get; set; }
		/// <summary>
		/// Passed to the disk scan and to the diff in Check, and to the diff in Install.
		/// </summary>
		public bool CheckUnversionedFiles { get; set; }

		private void _fu_UpdateProgress(object sender, PxFileUpdaterEventArgs e)
		{
		}

		private void _fu_OperationAborted(object sender, PxFileUpdaterEventArgs e)
		{
			// The message is wrapped in newlines so it stands on its own line among the "...Ok"
			// style step messages.
			string 	msg = "\nERROR : " + e.Message + "\n";

			ReportProgress(2, msg);
		}

		private void _fu_OperationClosed(object sender, PxFileUpdaterEventArgs e)
		{
		}

		private void _fu_OperationStarted(object sender, PxFileUpdaterEventArgs e)
		{
		}

		/// <summary>
		/// Returns quietly when a job is already running, so a second call cannot attach a second
		/// DoWork handler to the same run.
		/// </summary>
		public void StartCheck()
		{
			if (Running == true) {
				return;
			}
			DoWork += new WPFBackgroundWorkerDoWork(_updTask_DoWorkCheck);
			RunWorkerCompleted += new WPFBackgroundWorkerCompleted(_updTask_RunWorkerCompleted);
			_upd = true;
			Start();
		}

		public void StartInstall()
		{
			if (Running == true) {
				return;
			}
			DoWork += new WPFBackgroundWorkerDoWork(_updTask_DoWorkInstall);
			RunWorkerCompleted += new WPFBackgroundWorkerCompleted(_updTask_RunWorkerCompleted);
			_upd = true;
			Start();
		}

		public void StartUpdate()
		{
			if (Running == true) {
				return;
			}
			DoWork += new WPFBackgroundWorkerDoWork(_updTask_DoWorkUpdate);
			RunWorkerCompleted += new WPFBackgroundWorkerCompleted(_updTask_RunWorkerCompleted);
			// Update is the one job that reports false through the completion arguments'
			// UpdateData.
			_upd = false;
			Start();
		}

		public void StartRestore()
		{
			if (Running == true) {
				return;
			}
			DoWork += new WPFBackgroundWorkerDoWork(_updTask_DoWorkRestore);
			RunWorkerCompleted += new WPFBackgroundWorkerCompleted(_updTask_RunWorkerCompleted);
			_upd = true;
			Start();
		}

		public void StartCreateRestore()
		{
			if (Running == true) {
				return;
			}
			DoWork += new WPFBackgroundWorkerDoWork(_updTask_DoWorkCreateRestore);
			RunWorkerCompleted += new WPFBackgroundWorkerCompleted(_updTask_RunWorkerCompleted);
			_upd = true;
			Start();
		}

		public void StartInfo()
		{
			if (Running == true) {
				return;
			}
			DoWork += new WPFBackgroundWorkerDoWork(_updTask_DoWorkInfo);
			RunWorkerCompleted += new WPFBackgroundWorkerCompleted(_updTask_RunWorkerCompleted);
			_upd = true;
			Start();
		}

		/// <summary>
		/// Downloads UpdateData.xml from the remote application folder, scans DestinationFolder
		/// into a tree, and diffs the two node lists to fill UpdateFiles. Negative codes carry data
		/// rather than text: -1 is sent first with an integer, and -6 is used for each file the
		/// diff checks. A failed download, scan or load reports code 7 and returns with UpdateFiles
		/// unchanged.
		/// </summary>
		private void _updTask_DoWorkCheck(object sender, WPFBackgroundWorkerEventArgs e)
		{
			ReportProgress(-1, 7);
			string msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Check update for '" + AppName + "' application\n";
			ReportProgress(1, msg);
			msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			// The remote name is updater SourceFolder, then AppName, then UpdateData.xml; the
			// download lands at the root of DestinationFolder, the same folder that is scanned
			// next.
			string ufName = _fu.SourceFolder + System.IO.Path.DirectorySeparatorChar + AppName + System.IO.Path.DirectorySeparatorChar + "UpdateData.xml";
			string dfName = DestinationFolder + System.IO.Path.DirectorySeparatorChar + "UpdateData.xml";
			msg = "Download check file to '" + dfName + "'...";
			ReportProgress(2, msg);
			if (_fu.CopyFile(ufName, dfName) == false) {
				msg = "Failed\n";
				ReportProgress(7, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkCheck);
				return;
			}
			msg = "Ok\n";
			ReportProgress(3, msg);
			msg = "Check files for update...";
			ReportProgress(4, msg);
			NorvoLiaTree diskTree = new NorvoLiaTree();
			// Must be set before ParseFolder so that the scan and the later diff agree on whether
			// unversioned files count.
			diskTree.InsertNoVersioned = CheckUnversionedFiles;
			try {
				diskTree.ParseFolder(DestinationFolder);
			}
			catch (Exception ex) {
				msg = "Failed\n" + ex.Message;
				ReportProgress(7, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkCheck);
				return;
			}
			// Renames the root to the same placeholder that Update and Install later swap for real
			// folders, which lets disk and downloaded paths be compared.
			diskTree.Root.Name = NorvoLiaTree.APP_PATH_DEF;
			// The scanned tree is written to Test.xml in the process's current directory, not in
			// DestinationFolder.
			diskTree.Save(System.IO.Directory.GetCurrentDirectory() + System.IO.Path.DirectorySeparatorChar + "Test.xml");
			NorvoLiaFileNodesCollection diskNodes = new NorvoLiaFileNodesCollection();
			diskNodes.Fill(diskTree.Root);
			NorvoLiaTree sourceTree = new NorvoLiaTree();
			if (sourceTree.Load(dfName) == false) {
				msg = "Loading downloaded check file failed\n";
				ReportProgress(7, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkCheck);
				return;
			}
			NorvoLiaFileNodesCollection	sourceNodes = new NorvoLiaFileNodesCollection();
			sourceNodes.Fill(sourceTree.Root);
			// Starts true so that only a completed CheckUpdate lets the success messages and the
			// file saves run.
			bool error = true;
			NorvoLiaDiff diff = new NorvoLiaDiff();
			// The handler is removed in finally, so it is detached whether or not CheckUpdate
			// throws.
			diff.FileChecking += new FileChecking(Diff_FileChecking);
			try {
				UpdateFiles = diff.CheckUpdate(sourceNodes, diskNodes, CheckUnversionedFiles);
				error = false;
			}
			catch (Exception ex) {
				msg = "ERROR!! " + ex.Message + "\n" + ex.StackTrace;
				ReportProgress(7, msg);
				error = true;
			}
			finally {
				diff.FileChecking -= new FileChecking(Diff_FileChecking);
			}
			if (error == false) {
				// Both lists go to relative file names, so they land in the current directory.
				NorvoLiaDiffNodesCollection.Save("Diff.txt", diff.CheckList);
				NorvoLiaDiffNodesCollection.Save("Upd.txt", UpdateFiles);
				msg = "Ok\n";
				ReportProgress(5, msg);
				msg = "Check terminated\n";
				ReportProgress(7, msg);
			}
			DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkCheck);
		}

		private void _updTask_DoWorkUpdate(object sender, WPFBackgroundWorkerEventArgs e)
		{
			// Without a list from Check this returns at once, with no progress report at all.
			if (UpdateFiles == null) {
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkUpdate);
				return;
			}
			ReportProgress(-1, 6);
			string msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Start update for '" + AppName + "' application\n";
			ReportProgress(1, msg);
			msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Create folder to backup the current version...";
			ReportProgress(1, msg);
			// Backups go under the roaming AppData folder, inside AppName and then OldVersions.
			string dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + System.IO.Path.DirectorySeparatorChar + 
						AppName + System.IO.Path.DirectorySeparatorChar +
						"OldVersions";
			if (Directory.Exists(dir) == false) {
				Directory.CreateDirectory(dir);
			}

			var dt = DateTime.Now;
			// The name is day, month and four-digit year, an underscore, then hour, minute and
			// second, each padded with zeros, so day 5 is written "05". Two runs in the same
			// second share one folder.
			var copyDate = dt.Day.ToString("D2") + dt.Month.ToString("D2") + dt.Year.ToString("D4") + "_" + 
						dt.Hour.ToString("D2") + dt.Minute.ToString("D2") + dt.Second.ToString("D2");
			string copyPath = Path.Combine(dir, copyDate); 
			if (Directory.Exists(copyPath) == false) {
				Directory.CreateDirectory(copyPath);
			}
			msg = "Ok\n";
			ReportProgress(2, msg);
			msg = "Create archive of the current version of '" + AppName + "'...";
			ReportProgress(3, msg);
			string dest = Path.Combine(copyPath, AppName + ".zip");
			try {
				// With includeBaseDirectory false the zip entries are relative to SourceFolder,
				// which is the layout Restore extracts straight into DestinationFolder.
				ZipFile.CreateFromDirectory(SourceFolder, dest, CompressionLevel.Optimal, false);
			}
			catch (Exception ex) {
				msg = "Failed\n" + ex.Message;
				ReportProgress(7, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkUpdate);
				return;
			}
			msg = "Ok\n";
			ReportProgress(4, msg);
			// Files are read from the Update subfolder of the remote application folder, not from
			// the folder that holds UpdateData.xml.
			dir = _fu.SourceFolder + System.IO.Path.DirectorySeparatorChar + AppName + System.IO.Path.DirectorySeparatorChar + "Update";
			// Nodes are copied in parallel, so ReportProgress is called from several threads at
			// once and the order of the reports is not fixed.
			Parallel.ForEach(UpdateFiles, node => {
				// Returning from the lambda only skips this node; the remaining nodes each check
				// the flag again.
				if (CancellationPending == true) {
					return;
				}
				// Replace swaps every occurrence of the placeholder, so the same node path maps to
				// a remote source and to a local target.
				string src = node.FullPath.Replace(NorvoLiaTree.APP_PATH_DEF, dir);
				string dst = node.FullPath.Replace(NorvoLiaTree.APP_PATH_DEF, DestinationFolder);
				string st = "";
				ReportProgress(-2, new NodeData(node, st));
				// A node whose resolved target falls outside DestinationFolder is reported as
				// failed (-3) and never copied.
				if (IsInsideFolder(DestinationFolder, dst) == false) {
					st = "Destination path is outside the application folder";
					ReportProgress(-3, new NodeData(node, st));
				}
				else if (_fu.CreateDirectory(Path.GetDirectoryName(dst)) == false || _fu.CopyFile(src, dst, out st) == false) {
					ReportProgress(-3, new NodeData(node, st));
				}
				else {
					// The per-node codes are -2 before the work, -3 on failure and -4 on success,
					// each carrying a NodeData.
					ReportProgress(-4, new NodeData(node, st));
				}
			});
			msg = "Terminated\n";
			ReportProgress(6, msg);
			DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkUpdate);
		}

		/// <summary>
		/// Creates DestinationFolder, downloads UpdateData.xml, turns the whole source tree into
		/// UpdateFiles, copies every file in parallel, and then adds the optional shortcuts and the
		/// registry key. Failures of the shortcuts or the registry key are reported but do not stop
		/// the job.
		/// </summary>
		private void _updTask_DoWorkInstall(object sender, WPFBackgroundWorkerEventArgs e)
		{
			ReportProgress(-1, 7);
			string msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Installation of '" + AppName + "' application\n";
			ReportProgress(1, msg);
			msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Create folder for the installation...";
			ReportProgress(1, msg);
			if (Directory.Exists(DestinationFolder) == false) {
				Directory.CreateDirectory(DestinationFolder);
			}
			msg = "Ok\n";
			ReportProgress(2, msg);
			string ufName = _fu.SourceFolder + System.IO.Path.DirectorySeparatorChar + AppName + System.IO.Path.DirectorySeparatorChar + "UpdateData.xml";
			string dfName = DestinationFolder + System.IO.Path.DirectorySeparatorChar + "UpdateData.xml";
			msg = "Download check file to '" + dfName + "'...";
			ReportProgress(2, msg);
			if (_fu.CopyFile(ufName, dfName) == false) {
				msg = "Failed\n";
				ReportProgress(7, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkInstall);
				return;
			}
			msg = "Ok\n";
			ReportProgress(3, msg);
			NorvoLiaTree sourceTree = new NorvoLiaTree();
			if (sourceTree.Load(dfName) == false) {
				msg = "Loading downloaded check file failed\n";
				ReportProgress(7, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkInstall);
				return;
			}
			NorvoLiaFileNodesCollection sourceNodes = new NorvoLiaFileNodesCollection();
			sourceNodes.Fill(sourceTree.Root);
			NorvoLiaDiff diff = new NorvoLiaDiff();
			try {
				// Null takes the place of the disk nodes that Check passes in, so the list is
				// built from the source side alone.
				UpdateFiles = diff.CheckUpdate(sourceNodes, null, CheckUnversionedFiles);
			}
			catch (Exception ex) {
				msg = "ERROR!! " + ex.Message + "\n" + ex.StackTrace;
				ReportProgress(7, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkInstall);
				return;
			}
			// Sent once, with no data, between the diff and the copy loop.
			ReportProgress(-5, null);
			string	dir = _fu.SourceFolder + System.IO.Path.DirectorySeparatorChar + AppName + System.IO.Path.DirectorySeparatorChar + "Update";
			try {
				// Parallel.ForEach gathers exceptions thrown from node bodies into an
				// AggregateException, which this catch reports before returning, so no shortcuts
				// or registry keys are created.
				Parallel.ForEach(UpdateFiles, node => {
					if (CancellationPending == true) {
						return;
					}
					string src = node.FullPath.Replace(NorvoLiaTree.APP_PATH_DEF, dir);
					string dst = node.FullPath.Replace(NorvoLiaTree.APP_PATH_DEF, DestinationFolder);
					string st = "";
					ReportProgress(-2, new NodeData(node, st));
					if (IsInsideFolder(DestinationFolder, dst) == false) {
						st = "Destination path is outside the application folder";
						ReportProgress(-3, new NodeData(node, st));
					}
					else if (_fu.CreateDirectory(Path.GetDirectoryName(dst)) == false || _fu.CopyFile(src, dst, out st) == false) {
						ReportProgress(-3, new NodeData(node, st));
					}
					else {
						ReportProgress(-4, new NodeData(node, st));
					}
				});
			}
			catch (Exception ex) {
				msg = "ERROR!! " + ex.Message + "\n" + ex.StackTrace;
				ReportProgress(6, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkInstall);
				return;
			}

			// The shortcut target assumes the executable is named after AppName and sits at the
			// root of DestinationFolder.
			string execName = DestinationFolder + System.IO.Path.DirectorySeparatorChar + AppName + ".exe" ;
			if (CreateDesktopShortcut == true) {
				msg = "Create desktop shortcut...";
				ReportProgress(6, msg);
				if (InstallManager.CreateDesktopShortcut(execName, AppName + " application") == false) {
					msg = "Failed\n";
				}
				else {
					msg = "Ok\n";
				}
				ReportProgress(6, msg);
			}
			if (CreateStartMenuShortcut == true) {
				msg = "Create start menu shortcut...";
				ReportProgress(6, msg);
				if (InstallManager.CreateStartMenuShortcut("Velrazo", execName, AppName + " application") == false) {
					msg = "Failed\n";
				}
				else {
					msg = "Ok\n";
				}
				ReportProgress(6, msg);
			}
			msg = "Create registry keys...";
			ReportProgress(6, msg);
			// Runs whether or not shortcuts were requested; a failure changes only the reported
			// text.
			if (PxRegistryManager.WriteInstallKey(AppName, DestinationFolder) == false) {
				msg = "Failed\n";
			}
			else {
				msg = "Ok\n";
			}
			ReportProgress(6, msg);
			msg = "Terminated\n";
			ReportProgress(7, msg);
			DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkInstall);
		}

		/// <summary>
		/// Makes the same timestamped OldVersions zip of SourceFolder that Update makes, without
		/// copying any files afterward.
		/// </summary>
		private void _updTask_DoWorkCreateRestore(object sender, WPFBackgroundWorkerEventArgs e)
		{
			ReportProgress(-1, 4);
			string msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Start creation of restore point for the '" + AppName + "' application\n";
			ReportProgress(1, msg);
			msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Create folder to backup the current version...";
			ReportProgress(1, msg);
			string dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + System.IO.Path.DirectorySeparatorChar + 
						AppName + System.IO.Path.DirectorySeparatorChar +
						"OldVersions";
			if (Directory.Exists(dir) == false) {
				Directory.CreateDirectory(dir);
			}

			var dt = DateTime.Now;
			var copyDate = dt.Day.ToString("D2") + dt.Month.ToString("D2") + dt.Year.ToString("D4") + "_" + 
						dt.Hour.ToString("D2") + dt.Minute.ToString("D2") + dt.Second.ToString("D2");
			string copyPath = Path.Combine(dir, copyDate); 
			if (Directory.Exists(copyPath) == false) {
				Directory.CreateDirectory(copyPath);
			}
			msg = "Ok\n";
			ReportProgress(2, msg);
			msg = "Create archive of the current version of '" + AppName + "'...";
			ReportProgress(3, msg);
			string dest = Path.Combine(copyPath, AppName + ".zip");
			try {
				ZipFile.CreateFromDirectory(SourceFolder, dest, CompressionLevel.Optimal, false);
			}
			catch (Exception ex) {
				msg = "Failed\n" + ex.Message;
				ReportProgress(7, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkCreateRestore);
				return;
			}
			msg = "Terminated\n";
			ReportProgress(4, msg);
			DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkCreateRestore);
		}

		/// <summary>
		/// Empties DestinationFolder recursively and extracts RestoreFile into it. A failed clear
		/// stops the job before any extraction, and the folder is not recreated.
		/// </summary>
		private void _updTask_DoWorkRestore(object sender, WPFBackgroundWorkerEventArgs e)
		{
			ReportProgress(-1, 3);
			string msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Start restore the '" + AppName + "' application\n";
			ReportProgress(1, msg);
			msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Remove all the directories and files in '" + DestinationFolder + "'...";
			ReportProgress(1, msg);
			if (Directory.Exists(DestinationFolder) == true) {
				PxFolderCleaner cl = new PxFolderCleaner();
				// The folder itself is kept; only what is inside it is removed.
				if (cl.ClearFolder(DestinationFolder, true) == false) {
					msg = "Failed\n";
					ReportProgress(2, msg);
					DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkRestore);
					return;
				}
			}
			msg = "Ok\n";
			ReportProgress(1, msg);
			msg = "Extract the files from '" + RestoreFile + "'...";
			ReportProgress(2, msg);
			try {
				// Recreated here for the case where DestinationFolder did not exist when the clear
				// step was skipped.
				if (Directory.Exists(DestinationFolder) == false) {
					Directory.CreateDirectory(DestinationFolder);
				}
				// ExtractToDirectory throws if an entry's file already exists, which the clear
				// step above prevents.
				ZipFile.ExtractToDirectory(RestoreFile, DestinationFolder);
			}
			catch (Exception ex) {
				msg = "Failed\n" + ex.Message;
				ReportProgress(7, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkRestore);
				return;
			}
			msg = "Ok\n";
			ReportProgress(2, msg);
			msg = "Application '" + AppName + "' restored\n";
			ReportProgress(3, msg);
			DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkRestore);
		}

		/// <summary>
		/// Scans DestinationFolder and replaces UpdateFiles with one entry per scanned node, so a
		/// caller can list installed versions. Unlike Check, this scan does not set
		/// InsertNoVersioned.
		/// </summary>
		private void _updTask_DoWorkInfo(object sender, WPFBackgroundWorkerEventArgs e)
		{
			ReportProgress(-1, 2);
			string msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Start read information for '" + AppName + "' application\n";
			ReportProgress(1, msg);
			msg = "---------------------------------------------\n";
			ReportProgress(1, msg);
			msg = "Read files versions...";
			ReportProgress(1, msg);
			NorvoLiaTree diskTree = new NorvoLiaTree();
			try {
				diskTree.ParseFolder(DestinationFolder);
			}
			catch (Exception ex) {
				msg = "Failed\n" + ex.Message;
				ReportProgress(2, msg);
				DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkInfo);
				return;
			}
			// The same placeholder root as in Check, so paths in this list have the form Update
			// and Install expect.
			diskTree.Root.Name = NorvoLiaTree.APP_PATH_DEF;
			UpdateFiles = NorvoLiaDiffNodesCollection.FillList(diskTree.Root);
			// Reverses the order in which FillList returned the nodes.
			UpdateFiles.Reverse();
			msg = "Ok\n";
			ReportProgress(2, msg);

			DoWork -= new WPFBackgroundWorkerDoWork(_updTask_DoWorkInfo);
		}

		/// <summary>
		/// Detaches itself so that the next Start, which attaches it again, leaves only one
		/// subscription.
		/// </summary>
		private void _updTask_RunWorkerCompleted(object sender, WPFBackgroundWorkerEventArgs e)
		{
			RunWorkerCompleted -= new WPFBackgroundWorkerCompleted(_updTask_RunWorkerCompleted);
		}

		protected override void RaiseRunWorkerCompleted(WPFBackgroundWorkerEventArgs e)
		{
			// Puts the flag set by the last Start into the arguments before the base class raises
			// the event.
			e.UpdateData = _upd;
			base.RaiseRunWorkerCompleted(e);
		}

		/// <summary>
		/// Returns true only when path resolves inside baseFolder; an exception from path
		/// resolution returns false. For example, with base C:\App and path C:\App\..\Other\x.dll
		/// the full path is C:\Other\x.dll, which fails the prefix test.
		/// </summary>
		private static bool IsInsideFolder(string baseFolder, string path)
		{
			try {
				string folder = string.IsNullOrEmpty(baseFolder) ? Directory.GetCurrentDirectory() : baseFolder;
				// The root always ends in exactly one separator, so a sibling folder such as
				// C:\AppX does not pass as a match for C:\App.
				string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				// With no base folder the path is taken as relative to the current directory, with
				// leading separators trimmed so that Combine does not treat it as rooted.
				string full = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? Path.Combine(folder, path.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)) : path);
				// The comparison ignores case.
				return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception) {
				return false;
			}
		}

		private void Diff_FileChecking(object sender, PxFileOperationEventArgs e)
		{
			string msg = "Checking file : " + e.Filename;
			// Code -6 carries each file name the diff checks during Check.
			ReportProgress(-6, msg);
		}
	}

	/// <summary>
	/// Payload for the per-node codes -2, -3 and -4: the node being copied and the copy error text,
	/// which is empty when there is none.
	/// </summary>
	public class NodeData
	{
		public NodeData() : this(null, "")
		{
		}

		public NodeData(NorvoLiaDiffNode node, string msg)
		{
			Node = node;
			Message = msg;
		}

		public NorvoLiaDiffNode Node { get; set; }
		public string Message { get; set; }
	}
}
