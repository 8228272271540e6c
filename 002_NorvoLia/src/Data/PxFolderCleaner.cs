/*
 * Deletes the contents of a folder but keeps the folder itself. A shared Ok flag records the first
 * failure; after that, the remaining subfolders are skipped, but the top-level files are still
 * tried.
 */
using System;
using System.IO;

namespace NorvoLia.Data
{
	public class PxFolderCleaner
	{
		private bool Ok = true;

		public PxFolderCleaner()
		{
		}

		public bool ClearFolder(string pth, bool recursive)
		{
			// GetDirectories and GetFiles throw when the folder does not exist, so callers check
			// first.
			DirectoryInfo	folder = new DirectoryInfo(pth);
			Ok = true;
			if (recursive == true) {
				foreach (DirectoryInfo d in folder.GetDirectories()) {
					DeepDelete(d);
					if (Ok == false) {
						break;
					}
				}
			}
			foreach(FileInfo fl in folder.GetFiles()) {
				try {
					fl.Delete();
				}
				catch (Exception) {
					Ok = false;
				}
			}
			return Ok;
		}

		/// <summary>
		/// Removes children first, because a folder must be empty before Delete succeeds on it.
		/// </summary>
		protected void DeepDelete(DirectoryInfo pth)
		{
			if (Ok == false) {
				return;
			}
			foreach (DirectoryInfo d in pth.GetDirectories()) {
				DeepDelete(d);
			}
			foreach (FileInfo f in pth.GetFiles()) {
				try {
					f.Delete();
				}
				catch (Exception) {
					Ok = false;
				}
			}
			try {
				pth.Delete();
			}
			catch (Exception) {
				Ok = false;
			}
		}
	}
}
