using System;
using System.Linq;
using System.IO;

namespace NorvoLia.Finders
{
    /// <summary>
    /// Ricerca del numero di versione nei file con estenzione *.html parsandone il contenuto.
    /// Spostando la dichiarazione della versione all'interno del tag <META> sarà più facile
    /// la lettura del numero della versione.
    /// <META NAME="VERSION" CONTENT="1" >"
    /// L'implementazione della classe PxHtmVersionFinder estende a tutti i file con estensione "*.htm"
    /// la ricerca utilizzata per ricercare la versione dei file "*.html".
    /// </summary>
    public class PxHtmlVersionFinder : INorvoLiaVersionFinder
    {
        public PxHtmlVersionFinder()
        {
        }

        public virtual string Extension { get { return PxVersionFinderDefines.HTML; } }

        /// <summary>
        /// Only &lt;META lines after a line containing &lt;HEAD, and before one containing
        /// &lt;/HEAD&gt;, are examined. Returns empty if none of them gives a version.
        /// </summary>
        public virtual string FindVersion(string file)
        {
            string result = string.Empty;
            
            // Si accerta che il file esista.
            if (!File.Exists(file))
                return result;

            // Nel path viene incluso il nome completo del file con estensione.
            try
            {
                bool isHtmlOpen = false;

                // Si aprie il file carica tutte le righe in un vettore di stringhe.
                string[] lines = File.ReadAllLines(file);

                // Si inizia a scorrere il contenuto in cerca del tag <META
                foreach (string line in lines)
                {
                    // Viene forzato il maiuscolo del contenuto per agevolare 
                    // i raffronti con altri valori senza ricercare le differenze minuscolo/maiuscolo.
                    string buffer = line.ToUpper();

                    // Viene eliminato anche il *white space* inserito all'inizio della linea.
                    // Questo sarà sufficiente per poter ricercare correttamente il TAG 'HEAD'.
                    buffer = buffer.Trim();

                    // The flag is set only after this check, so the <HEAD line itself is never
                    // parsed for META.
                    if (isHtmlOpen)
                    {
                        // </HEAD> ends the search even when the same line also holds a META tag.
                        if (buffer.Contains("</HEAD>") )
                        {
                            break;
                        }
                        
                        // Se trovo la stringa <META
                        if (buffer.Contains("<META"))
                        {
                            // eseguo il parsing della linea 
                            result = ParseMetaTag(buffer);

                            // se la dichiarazione di versione è stata trovata si esce dal ciclo di ricerca.
                            if (!String.IsNullOrEmpty(result))
                            {                        
                                break;
                            }
                        }
                    }

                    // Any text starting with <HEAD matches, so <HEADER opens the search as well.
                    if (buffer.Contains("<HEAD"))
                    {
                        isHtmlOpen = true;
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

        /// <summary>
        /// Prende una stringa che contiene un tag completo e eventuali attributi
        /// e restituisce il valore del secondo attributo se il primo vale 'VERSION'.
        /// Esempio: la seguente stringa "<META NAME="VERSION" CONTENT="1" >"
        /// genera la stringa di risultato "1"
        /// </summary>
        protected virtual string ParseMetaTag(string line)
        {
            // Works on positions, not attribute names. The line is split on single spaces, so
            // <META NAME="VERSION" CONTENT="1.2" > gives "<META", NAME="VERSION", CONTENT="1.2"
            // and ">", and the result is "1.2".
            if (String.IsNullOrEmpty(line))
                return String.Empty;

            string[] keys = line.Split(' ');
            
            if (keys == null)
                return String.Empty;

            // Four parts are needed, so the closing '>' must stand apart. In <META NAME="VERSION"
            // CONTENT="1"> the '>' is joined to the third part, which leaves only three parts and
            // an empty result.
            if (keys.Length < 4)
                return String.Empty;

            string[] version = (keys[1].Split('='));
            if (version == null)
                return String.Empty;

            if (version.Length < 2)
                return String.Empty;
            
            if (version[1].Replace("\"", "") != "VERSION")
                return String.Empty;

            string[] comment = (keys[2].Split('='));
            if ( comment == null )
                return String.Empty;

            if ( comment.Length < 2 )
                return String.Empty;

            // Quotes are removed; a value that itself contains '=' is cut at that sign.
            return comment[1].Replace("\"", "");
        }

    }
}
