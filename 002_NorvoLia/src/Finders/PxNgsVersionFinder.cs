/*
 * Reads only the first line of an .ngs file. When it contains "//$Rev", the method returns that
 * line with every occurrence of the marker removed and the ends trimmed.
 */
using System;
using System.Linq;
using System.IO;

namespace NorvoLia.Finders
{
    public class PxNgsVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.NGS; } }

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
                        if (line.Contains(@"//$Rev"))
                        {
                            // The rest of the line is kept, e.g. "//$Rev 1234 $" gives "1234 $";
                            // text before the marker also stays in the result.
                            line = line.Replace(@"//$Rev", "").Trim();
                            result = line;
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
