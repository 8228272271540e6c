using System;
using System.IO;
using System.Reflection;

namespace NorvoLia.Finders
{
    class PxDllVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.DLL; } }

        public string FindVersion(string file)
        {
            string result = string.Empty;

            // "file" contiene il nome completo di path e nome del file con estensione.

            if (!File.Exists(file))
                return result;

            try
            {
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
