using System;
using System.IO;
using System.Reflection;

namespace NorvoLia.Finders
{
    class PxExeVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.EXE; } }

        public string FindVersion(string file)
        {
            string result = string.Empty;

            // "file" contiene il nome completo di path e nome del file con estensione.

            if (!File.Exists(file))
                return result;

            try
            {
                // Same metadata read as for .dll files. A native executable throws and gives an
                // empty string.
                result = AssemblyName.GetAssemblyName(file).Version.ToString();
            }
            catch
            {
                result = string.Empty;
            }

            return result;
        }
    }
}
