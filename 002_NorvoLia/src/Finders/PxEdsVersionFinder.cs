/*
 * Scans an .eds text file for its [FileInfo] section and builds a version from the FileVersion and
 * FileRevision keys, joined with a dot. Each line is lowercased first, so section and key names
 * match regardless of case, and the scan stops at the next line that begins with '['.
 */
using System;
using System.IO;

namespace NorvoLia.Finders
{
    class PxEdsVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.EDS; } }

        public string FindVersion(string file)
        {
            string result = string.Empty;

            if (!File.Exists(file))
                return result;

            try
            {
                string fileversion = string.Empty;
                string filerevision = string.Empty;
                string[] lines = File.ReadAllLines(file);
                if (lines != null)
                {
                    if (lines.Length > 0)
                    {
                        bool bRead = false;
                        foreach (string s in lines)
                        {
                            string line = s.ToLower();
                            // The header must begin the line; leading whitespace keeps the section
                            // from opening, and then no keys are read.
                            if (!bRead && line.IndexOf(@"[fileinfo]") == 0)
                            {
                                bRead = true;
                            }
                            else if (bRead && line.IndexOf('[') == 0)
                                break;
                            else
                            {
                                // Nothing is trimmed, so "FileVersion = 3" produces the key
                                // "fileversion " and is ignored; only the text between the first
                                // and second '=' is kept, so "fileversion=1=2" gives "1".
                                string[] keys = line.Split('=');
                                if (keys.Length > 1)
                                {
                                    if (keys[0] == "fileversion")
                                        fileversion = keys[1];
                                    else if (keys[0] == "filerevision")
                                        filerevision = keys[1];
                                    
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(fileversion))
                        result = fileversion;
                    // With FileVersion=2 and FileRevision=7 the result is "2.7"; with only a
                    // revision present the result is "." followed by it, e.g. ".7".
                    if (!string.IsNullOrEmpty(filerevision))
                        result = result + @"." + filerevision;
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
