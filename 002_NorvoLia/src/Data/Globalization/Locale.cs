using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using System.Xml;

namespace NorvoLia.Data.Globalization
{
    /// <summary>
    /// Localizzatore dell'applicazione
    /// </summary>
    public sealed class Locale
    {
        /// <summary>
        /// Created eagerly with the type. The constructor is private, so Instance is the only way
        /// to reach the object.
        /// </summary>
        private static Locale instance = new Locale();
        public static Locale Instance
        {
            get
            {
                return instance;
            }
        }

        private Locale()
        {
            // Starts from a clone of the calling thread's culture, so later changes to that thread
            // culture do not reach this copy.
            _currentCultureInfo = (CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
        }

        #region Members
        /// <summary>
        /// La directory contenente i file di localizzazione
        /// </summary>
        private const string _langDir = "Languages";
        /// <summary>
        /// Estensione dei file di localizzazione
        /// </summary>
        private const string _langFileExt = ".lang";

        /// <summary>
        /// Translations are looked up under the three-letter ISO name, such as "ita" or "eng". A
        /// language Id in a .lang file must use that form to be found by the indexer.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string CurrentCultureName
        {
            get
            {
                return _currentCultureInfo.ThreeLetterISOLanguageName;
            }
        }

        /// <summary>
        /// Dizionario con le traduzioni delle lingue
        /// </summary>
        private LanguagesDictionary _langDictionary = new LanguagesDictionary();
        #endregion

        /// <summary>
        /// Indexer class
        /// Retrieve a translated string
        /// </summary>
        public string this[string key]
        {
            get
            {
                // A null or empty key gives "?". Every other miss returns the key itself, so the
                // caller still has some text to show.
                if (string.IsNullOrEmpty(key))
                    return ("?");

                string currentCulture = CurrentCultureName;

                // The culture may have no loaded dictionary. A missing entry, an empty text or a
                // stored "?" also fall back to the key.
                if (!_langDictionary.Contains(currentCulture))
                    return key;

                TranslationsDictionary currenTranslations = _langDictionary[currentCulture];
                if (currenTranslations == null)
                    return key;

                // The lookup reads a missing key as null rather than throwing.
                string val = currenTranslations[key];
                if (val == null)
                    return key;
                
                if (string.IsNullOrEmpty(val))
                    return key;

                if (val == "?")
                    return key;

                return val;
            }
        }

        private CultureInfo _currentCultureInfo;
        public System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                return _currentCultureInfo;
            }
            set
            {
                // Stores a clone, so later changes to the caller's object are not seen here. A
                // null value throws at this point, before any event is raised.
                _currentCultureInfo = (CultureInfo)value.Clone();
                try
                {
                    LocaleEventArgs args = new LocaleEventArgs();
                    args.CultureInfo = _currentCultureInfo;
                    // Handlers such as PxLocExtension run synchronously, before the setter
                    // returns.
                    RaiseCultureChanged(args);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Alla list of tranlsations by dictionary key
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string[] CulturesNames
        {
            // Default languages are put first; when several are default, the last one enumerated
            // ends up at index 0. The others keep the enumeration order of the underlying
            // hashtable.
            get
            {
                List<string> resList = new List<string>();
                foreach (string key in _langDictionary.Keys)
                {
                    if (_langDictionary[key].IsDefault )
                    {
                        if (resList.Count == 0)
                            resList.Add(key);
                        else
                            resList.Insert(0, key);
                    }
                    else
                        resList.Add(key);
                }

                return resList.ToArray();
            }
        }

        /// <summary>
        /// Raised when the culture changes
        /// </summary>
        public event CultureChanged CultureChanged;
        private void RaiseCultureChanged(LocaleEventArgs e)
        {
            if (this.CultureChanged != null)
                this.CultureChanged(this, e);
        }

        /// <summary>
        /// Raised when the languages is updated
        /// </summary>
        public event LanguagesUpdated LanguagesUpdated;
        private void RaiseLanguagesUpdated(LocaleEventArgs e)
        {
            if (this.LanguagesUpdated != null)
                this.LanguagesUpdated(this, e);
        }
        /// <summary>
        /// Retrieve the full path of the flag image
        /// </summary>
        /// <param name="cultureName">Nome della cultura</param>
        /// <returns>Il path dell'immagine o null in caso di insuccesso</returns>
        public string ImageOfCulture(string cultureName)
        {
            // Carico il dizionario
            TranslationsDictionary dict = _langDictionary[cultureName];
            // An unknown culture reads as null from the dictionary, so this returns null. It also
            // returns null when the language has no image.
            if (dict == null)
                return (null);

            return (dict.Image);
        }

        /// <summary>
        /// Search folders in the order they were added. Only the first one decides LanguageFolder.
        /// </summary>
        private System.Collections.ArrayList _arrDirs = new System.Collections.ArrayList();
        [System.ComponentModel.Browsable(false)]
        public string LanguageFolder
        {
            get
            {
                // Empty when no folder is registered or when the first one is empty. Example:
                // "C:\App" gives "C:\App\Languages".
                if (_arrDirs.Count <= 0)
                    return (string.Empty);

                string folder = _arrDirs[0] as string;
                if (string.IsNullOrEmpty(folder))
                    return (string.Empty);

                // Appends a separator only when the path does not already end with one.
                if (folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar) < (folder.Length - 1))
                    folder += System.IO.Path.DirectorySeparatorChar;

                folder += _langDir;

                return (folder);
            }
        }

        /// <summary>
        /// Aggiunge una ulteriore cartella da usare per trovare alte cartelle "Lang"
        /// </summary>
        /// <param name="directory">la cartella da aggiungere</param>
        public bool AddDirectory(string directory)
        {
            // Lo accodo
            _arrDirs.Add(directory);

            // Ricarico tutto
            bool ret = LoadTranslationFiles();

            // alzo l'evento
            RaiseLanguagesUpdated(new LocaleEventArgs());

            return (ret);
        }

        /// <summary>
        /// Rimuove una cartella dell'elenco delle cartelle da usare per trovare cartelle "Lang
        /// </summary>
        /// <param name="directory">la cartella da rimuovere</param>
        public bool RemoveDirectory(string directory)
        {
            // Removes only the first equal entry. Returning right after Remove keeps the
            // enumerator from moving on over the changed list. Translations that were already
            // loaded stay in memory.
            foreach (string s in _arrDirs)
            {
                if (s == directory)
                {
                    _arrDirs.Remove(s);
                    // alzo l'evento
                    RaiseLanguagesUpdated(new LocaleEventArgs());
                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// Rimuove tutte le cartelle dell'elenco delle cartelle da usare per trovare cartelle "Lang"
        /// </summary>
        public bool RemoveAllDirectories()
        {
            // Forgets the folders only; languages and strings already loaded remain available.
            _arrDirs.Clear();
            // alzo l'evento
            RaiseLanguagesUpdated(new LocaleEventArgs());

            return (true);
        }
        // Carica tutti i file di tranaslation

        /// <summary>
        /// Carica tutti i file .lang presenti nelle cartelle inserite nell'elenco
        /// </summary>
        /// <returns></returns>
        private bool LoadTranslationFiles()
        {
            // Scande tutte le directory
            foreach (object d in _arrDirs)
            {
                // Every registered folder is read again on each call. Existing entries are
                // overwritten or left in place; none are removed.
                string folder = (string)(d);
                // Each folder is scanned itself first and then its "Languages" subfolder. A folder
                // that does not exist is skipped.
                if (folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar) < (folder.Length - 1))
                    folder += System.IO.Path.DirectorySeparatorChar;
                // Controllo che esista la cartella
                if (Directory.Exists(folder))
                {
                    // Lista tutti i file presenti nella cartella
                    DirectoryInfo di = new DirectoryInfo(folder);
                    // The extension is compared case-insensitively, so "EN.LANG" matches. The
                    // first file that fails to load stops the whole scan and returns false.
                    foreach (FileInfo fi in di.GetFiles())
                    {
                        // CarIco solo i file con estensine .lang
                        if (fi.Extension.ToLower(System.Globalization.CultureInfo.InvariantCulture) == _langFileExt &&
                            !LoadTranslationFile(fi.FullName))
                            return (false);
                    }
                }

                // Aggiungo un 'cartella 'standard'
                folder += _langDir;
                // Controllo che esista la cartella
                if (Directory.Exists(folder))
                {
                    // Lista tutti i file presenti nella cartella
                    DirectoryInfo di = new DirectoryInfo(folder);
                    // Same rule for the "Languages" subfolder: any failing file stops the scan.
                    foreach (FileInfo fi in di.GetFiles())
                    {
                        // CarIco solo i file con estensine .lang
                        if (fi.Extension.ToLower(System.Globalization.CultureInfo.InvariantCulture) == _langFileExt &&
                            !LoadTranslationFile(fi.FullName))
                            return (false);
                    }
                }
            }

            // Nessun errore
            return (true);
        }
        /// <summary>
        /// Carica un file .lang
        /// </summary>
        /// <param name="fileName">il path e nome del fie</param>
        /// <returns></returns>
        private bool LoadTranslationFile(string fileName)
        {
            // Two passes over one file. The "Languages" element declares the language
            // dictionaries, then the "Strings" element fills them. Any exception, including
            // malformed XML, makes the result false.
            bool ret = true;
            try
            {
                // Carico il file
                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);

                // Cerco l'elemento root
                XmlNodeList list = doc.GetElementsByTagName(_langDir);
                // A file without a "Languages" element is rejected. Only the first such element is
                // read.
                if (list.Count <= 0)
                    return (false);

                // Scandisco tutte le istruzioni all'interno di "Languages"
                foreach (XmlNode node in list[0].ChildNodes)
                {
                    // Commenti e testi non hanno attributi
                    if (node.NodeType != XmlNodeType.Element)
                        continue;

                    // Cerco l'id della linjgua
                    XmlAttribute idAttribute = node.Attributes[@"Id"];
                    if (idAttribute != null)
                    {
                        if (!string.IsNullOrEmpty(idAttribute.Value))
                        {
                            // A language already declared by an earlier file keeps its dictionary
                            // and its IsDefault value; only its image can still be replaced.
                            if (!_langDictionary.Contains(idAttribute.Value))
                            {
                                // Creo un nuovo dizionaro di traduzioni
                                _langDictionary[idAttribute.Value] = new TranslationsDictionary();

                                // Controllo se e' la lingua di default
                                XmlAttribute defaultAttribute = node.Attributes[@"IsDefault"];
                                if (defaultAttribute != null &&
                                    !string.IsNullOrEmpty(defaultAttribute.Value))
                                {
                                    // Convert.ToBoolean accepts "true" or "false" in any case. Any
                                    // other text leaves the language non-default.
                                    bool isDefault = false;
                                    try
                                    {
                                        isDefault = System.Convert.ToBoolean(defaultAttribute.Value);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    // Setto la proprietà del dizionario
                                    _langDictionary[idAttribute.Value].IsDefault = isDefault;
                                }
                            }

                            // Controllo se ha le immagini
                            XmlAttribute imageAttribute = node.Attributes[@"Image"];
                            // The image path is taken relative to the folder of the .lang file,
                            // and it is kept only if that file exists.
                            if (imageAttribute != null)
                            {
                                // Trasferisco su parte locale l'immagine
                                string srcimg = Path.GetDirectoryName(fileName) +
                                        Path.DirectorySeparatorChar + imageAttribute.Value;

                                if (File.Exists(srcimg))
                                {
                                    // Recupero il dizionario e modifico l'immagine
                                    TranslationsDictionary dict = _langDictionary[idAttribute.Value];
                                    if (dict != null)
                                        dict.Image = srcimg;
                                }
                            }
                        }
                    }
                }

                // Cerco tutti gli elementi Strings
                list = doc.GetElementsByTagName(@"Strings");
                // Only the first "Strings" element is read. A translation is stored only for a
                // language that is already known at this point, including languages declared by
                // earlier files.
                if (list != null && list.Count > 0)
                {
                    // Scandisco tutte le istruzioni all'interno di "Strings"
                    foreach (XmlNode node in list[0].ChildNodes)
                    {
                        if (node != null)
                        {
                            // Controllo se e' un elemento
                            if (node.NodeType == XmlNodeType.Element)
                            {
                                // Cerco l'attributo "Text" dove ho la chiave
                                XmlAttribute txtAttribute = node.Attributes[@"Text"];
                                if (txtAttribute != null &&
                                    !string.IsNullOrEmpty(txtAttribute.Value))
                                {
                                    // Each child element's name is a language Id, and its inner
                                    // text is the translation. A literal backslash-n in keys and
                                    // texts becomes a newline, so "Line1\nLine2" is stored with a
                                    // line break.
                                    string parentKey = txtAttribute.Value;
                                    // Sleash "n"
                                    parentKey = parentKey.Replace("\\n", "\n");

                                    // Recupero il nome della lingua e della caption
                                    foreach (XmlNode child in node.ChildNodes)
                                    {
                                        // Nome del dizionario lingua
                                        string dictname = child.Name;
                                        // Testo tradotto
                                        string val = child.InnerText;
                                        // Empty translations are skipped, which leaves any earlier
                                        // value in place. A later file with the same key and
                                        // language overwrites it.
                                        if (!string.IsNullOrEmpty(val))
                                        {
                                            val = val.Replace("\\n", "\n");

                                            // Controllo se esiste il dizionario lingua
                                            if (_langDictionary.Contains(dictname))
                                            {
                                                // Aggiorno il dizionario con la traduzione
                                                _langDictionary[dictname][parentKey] = val;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Entries added before the failure stay in the dictionaries.
                ret = false;
            }
            return (ret);
        }
    }
}
