/*
 * Returns the second space-separated token of the first line of a .mem file, or an empty string
 * when the file is missing, empty or unreadable, or that line holds no space.
 */
using System;
using System.IO;

namespace NorvoLia.Finders
{
    class PxMemVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.MEM; } }

        public string FindVersion(string file)
        {
            string result = string.Empty;

            if (!File.Exists(file))
                return result;

            try
            {
                string[] lines = File.ReadAllLines(file);
                if (lines != null)
                {
                    if (lines.Length > 0)
                    {
                        // Example: "X 4.0 extra" gives "4.0"; a leading space makes the first
                        // token empty, so " 4.0" also gives "4.0".
                        string[] keys = lines[0].Split(' ');
                        if (keys.Length > 1)
                        {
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
