/*
 * Builds the FTP updater for the type "FTP" in any letter case, and the local-folder updater for
 * any other string.
 */
using System;

namespace NorvoLia.Data
{
	public class PxFileUpdaterFactory
	{
		public static IFileUpdater CreateUpdater(string name)
		{
			string	val = name.ToUpper();
			if (val == "FTP") {
				return new PxFTPUpdater();
			}
			return new PxFileUpdaterBase();
		}
	}
}
