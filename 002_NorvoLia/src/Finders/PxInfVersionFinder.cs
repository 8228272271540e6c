/*
 * Scans an .inf file line by line and takes the version from the first line that contains either
 * the version marker or the alarm-code label. Matching is case-sensitive, the marker is tested
 * first on each line, and the scan stops at the first matching line whatever it yields.
 */
using System;
using System.IO;
using System.Linq;

namespace NorvoLia.Finders
{
    class PxInfVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.INF; } }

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
                        for (int i = 0; i < lines.Length; i++)
                        {
                            string line = lines[i];
                            if (line.Contains(@"__$VERS_IFS$"))
                            {
                                // For the marker, the text before the first comma is kept and
                                // underscores become spaces, e.g. "__$VERS_IFS$ 1_2_3,x" gives "1
                                // 2 3".
                                line = line.Replace(@"__$VERS_IFS$", "").Trim();
                                string[] keys = line.Split(',');
                                if (keys.Length <= 0)
                                    break;
                                result = keys[0];
                                result = result.Replace('_', ' ').Trim();
                                break;
                            }
                            else
                            {
                                string looking = "ALLARM CODE";
                                if (line.Contains(looking))
                                {
                                    // For the label, the text after it is trimmed and the second
                                    // space-separated token is returned, e.g. "ALLARM CODE X 12"
                                    // gives "12"; with only one token the result stays empty.
                                    int n = line.IndexOf(looking) + looking.Length;
                                    line = line.Substring(n).Trim();
                                    string[] keys = line.Split(' ');
                                    if (keys.Length <= 1)
                                        break;
                                    result = keys[1].Trim();
                                   break;
                                }
                            }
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
