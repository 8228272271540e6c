/*
 * Local IFileUpdater that copies files from a web\file_download folder under the current directory
 * and creates or removes local files and folders. Every operation returns a success flag instead
 * of throwing. The four events have protected Raise helpers that do nothing when no handler is
 * attached.
 */
using System;
using System.IO;

namespace NorvoLia.Data
{
	public class PxFileUpdaterBase : IFileUpdater
	{
		private	string	dir = string.Empty;

		public PxFileUpdaterBase()
		{
			// The folder is fixed at construction, so a later change of the current directory does
			// not move it.
			dir = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + "web\\file_download";
		}

		public virtual string SourceFolder { get { return dir; } }

		public virtual bool CreateDirectory(string name)
		{
			// Returns true when the folder already exists, without calling CreateDirectory.
			if (Directory.Exists(name) == true) {
				return true;
			}
			bool	ok = true;
			try {
				Directory.CreateDirectory(name);
			}
			catch {
				ok = false;
			}
			return ok;
		}

		public virtual bool CopyFile(string source, string destination)
		{
			// A missing source returns false before any copy; existing destinations are
			// overwritten.
			if (File.Exists(source) == false) {
				return false;
			}
			bool	ok = true;
			try {
				File.Copy(source, destination, true);
			}
			catch (Exception) {
				ok = false;
			}
			return ok;
		}

		public virtual bool CopyFile(string source, string destination, out string msg)
		{
			msg = "";
			// A missing source fails with msg left empty; only an exception fills msg.
			if (File.Exists(source) == false) {
				return false;
			}
			bool	ok = true;
			try {
				File.Copy(source, destination, true);
			}
			catch (Exception ex) {
				msg = ex.Message;
				ok = false;
			}
			return ok;
		}

		public virtual bool RemoveFile(string filename)
		{
			// Returns true when the file is already absent, so removing it twice is not an error.
			if (File.Exists(filename) == false) {
				return true;
			}
			bool	ok = true;
			try {
				File.Delete(filename);
			}
			catch {
				ok = false;
			}
			return ok;

		}

		public event OperationStarted OperationStarted;
		protected void RaiseOperationStarted(PxFileUpdaterEventArgs e)
		{
			if (OperationStarted != null) {
				OperationStarted(this, e);
			}
		}

		public event UpdateProgress UpdateProgress;
		protected void RaiseUpdateProgress(PxFileUpdaterEventArgs e)
		{
			if (UpdateProgress != null) {
				UpdateProgress(this, e);
			}
		}

		public event OperationClosed OperationClosed;
		protected void RaiseOperationClosed(PxFileUpdaterEventArgs e)
		{
			if (OperationClosed != null) {
				OperationClosed(this, e);
			}
		}

		public event OperationAborted OperationAborted;
		protected void RaiseOperationAborted(PxFileUpdaterEventArgs e)
		{
			if (OperationAborted != null) {
				OperationAborted(this, e);
			}
		}
	}
}
