using System;
using System.IO;

namespace NorvoLia.Finders
{
    /// <summary>
    /// Both members are virtual, so a subclass can override them.
    /// </summary>
    public class PxCssVersionFinder : INorvoLiaVersionFinder
    {
        public virtual string Extension { get { return PxVersionFinderDefines.CSS; } }

        public virtual string FindVersion(string file)
        {
            string result = string.Empty;

            // Si accerta che il file esista.
            if (!File.Exists(file))
                return result;

            // Nel path viene incluso il nome completo del file con estensione.
            try
            {
                string[] lines = File.ReadAllLines(file);

                foreach (string line in lines)
                {
                    // The line is upper-cased, so the returned version is upper-case too.
                    string buffer = line.ToUpper();
                    buffer = buffer.Trim();

                    int startPosition = buffer.IndexOf("{VERSION ");
                    if (startPosition >= 0)
                    {
                        // 9 is the length of "{VERSION " including its trailing space.
                        string ver = buffer.Substring(startPosition + 9);
                        startPosition = ver.IndexOf('}');
                        // A marker with no closing brace on the same line is passed over, and the
                        // search continues.
                        if (startPosition >= 0)
                        {
                            ver = ver.Substring(0, startPosition);
                            ver = ver.Trim();
                            result = ver;
                            break;
                        }
                        
                    }
                }
            }
            // Questo cciclo viene generato dalla trasformazione dell' errore di lettura del file.
            catch (System.Exception)
            {
                result = string.Empty;
            }

            // Restituisce il valore della versione.
            return result;
        }

    }
}
