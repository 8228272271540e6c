/*
 * Copies a folder tree onto a target folder, overwriting existing files. It first counts every
 * file for the number event, then copies depth-first and raises start, end or error events with a
 * running index. A failure sets Ok, but the copy goes on with the remaining files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NorvoLia.Data
{
	public class PxFolderCopier
	{
		/// <summary>
		/// Counts every file across the whole tree and is reset on each CopyFolder call.
		/// </summary>
		private int idx = 0;
		private bool Ok = true;

		public PxFolderCopier()
		{
		}

		public bool CopyFolder(string source, string destination)
		{
			DirectoryInfo src = new DirectoryInfo(source);
			DirectoryInfo dst = new DirectoryInfo(destination);
			// The full recursive file list is built only for its length.
			string[] nfiles = DeepGetFiles(src);
			RaiseFileCopyNumberChanged(nfiles.Length);
			idx = 0;
			Ok = true;
			DeepCopy(src, dst);
			return Ok;
		}

		protected void DeepCopy(DirectoryInfo source, DirectoryInfo target)
		{
			foreach (DirectoryInfo dir in source.GetDirectories()) {
				// Subfolders are handled before this folder's own files; CreateSubdirectory
				// creates the target folder when it is missing.
				DeepCopy(dir, target.CreateSubdirectory(dir.Name));
			}
			foreach (FileInfo file in source.GetFiles()) {
				string dest = Path.Combine(target.FullName, file.Name);
				RaiseFileCopyStateChanged(dest, idx, PxFileOperationState.StartCopy);
				try {
					if (file.CopyTo(dest, true) == null) {
						Ok = false;
						RaiseFileCopyStateChanged(dest, idx, PxFileOperationState.ErrorCopy);
					}
					else {
						RaiseFileCopyStateChanged(dest, idx, PxFileOperationState.EndCopy);
					}
				}
				catch (Exception ex) {
					Ok = false;
					// On an exception the event carries the exception message instead of the
					// destination path.
					RaiseFileCopyStateChanged(ex.Message, idx, PxFileOperationState.ErrorCopy);
				}
				++idx;
			}
		}

		/// <summary>
		/// Returns this folder's files first, then each subfolder's files in turn, recursively.
		/// </summary>
		protected string[]	DeepGetFiles(DirectoryInfo source)
		{
			List<string>	lst = new List<string>();
			string[] sa = Directory.GetFiles(source.FullName);
			lst.AddRange(sa);
			var fld = Directory.GetDirectories(source.FullName);
			foreach (var f in fld) {
				sa = DeepGetFiles(new DirectoryInfo(f));
				lst.AddRange(sa);
			}
			return lst.ToArray();
		}

		public event FileCopyStateChanged FileCopyStateChanged;
		protected void RaiseFileCopyStateChanged(string file, int idx, PxFileOperationState state)
		{
			if (FileCopyStateChanged != null) {
				FileCopyStateChanged(this, new PxFileOperationEventArgs(file, idx, state));
			}
		}

		public event FileCopyNumberChanged FileCopyNumberChanged;
		protected void RaiseFileCopyNumberChanged(int num)
		{
			if (FileCopyNumberChanged != null) {
				FileCopyNumberChanged(this, new PxFileOperationEventArgs(num));
			}
		}
	}
}
