/*
 * Reads only the first line of an .fnz file. When that line contains the framework tag, the method
 * removes the tag, trims the line and returns the second space-separated token.
 */
using System;
using System.Linq;
using System.IO;

namespace NorvoLia.Finders
{
    public class PxFnzVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.FNZ; } }

        public string FindVersion(string file)
        {
            string result = string.Empty;

            // "file" contiene il nome completo di path e nome del file con estensione.

            if (!File.Exists(file))
                return result;

            try
            {
                string[] lines = File.ReadAllLines(file);
                if (lines != null)
                {
                    if (lines.Length > 0)
                    {
                        string line = lines[0];
                        if (line.Contains(@"[VELRAZO IFS_FRAMEWORK]"))
                        {
                            line = line.Replace(@"[VELRAZO IFS_FRAMEWORK]", "").Trim();
                            // Example: "[VELRAZO IFS_FRAMEWORK] A 2.1" becomes "A 2.1", which
                            // splits into "A" and "2.1", so the result is "2.1"; doubled spaces
                            // create empty tokens that still take positions.
                            string[] keys = line.Split(' ');
                            if (keys.Length > 1)
                                result = keys[1];
                        }
                    }
                }
            }
            catch
            {
                result = string.Empty;
            }

            return result;
        }
    }
}
