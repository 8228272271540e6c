/*
 * Builds a tree of folder and file nodes with version strings, either by scanning a directory on
 * disk or by loading it from XML, and writes it back to XML. ParseFolder walks the disk
 * recursively, filters each file through the exclusion and extension lists and asks a
 * per-extension version finder for its version. Load and Save share one UpdateData document of
 * nested Dir and File elements, and Save writes the $(AppPath) placeholder in place of the root
 * name. The finder collection is static and shared by every tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;

namespace NorvoLia.Data
{
    public class NorvoLiaTree
    {

        #region Defines
        public const string APP_PATH_DEF = @"$(AppPath)";
        #endregion
        #region Private vars
        /// <summary>
        /// Fetched lazily from PxFindersCollection.Instance on the first read of Finders.
        /// </summary>
        private static PxFindersCollection _finders = null;
 
        /// <summary>
        /// Matched against Path.GetExtension in lower case, so entries must be lower case and
        /// include the dot, such as ".xml".
        /// </summary>
        private List<string> _includedExtensions = new List<string>();
        /// <summary>
        /// Each entry is lowered and searched for as a substring of the file's full lowercase path.
        /// </summary>
        private List<string> _excludeFileWithText = new List<string>();
        /// <summary>
        /// Matched against the full path from Directory.GetFiles after lowering it, so entries must
        /// be full paths in lower case.
        /// </summary>
        private List<string> _excludeFiles = new List<string>();
        #endregion
        #region Constructors

        public NorvoLiaTree()
        {
            Root = null;
            // When true, files whose finder returns an empty version are kept; when false they are
            // dropped.
            InsertNoVersioned = false;
        }
        #endregion

        #region Properties
        public bool InsertNoVersioned
        {
            get;
            set;
        }
        public List<string> IncludedExtensions
        {
            get { return _includedExtensions; }
        }

        public List<string> ExcludeFileWithText
        {
            get { return _excludeFileWithText; }
        }

        public List<string> ExcludeFiles
        {
            get { return _excludeFiles; }
        }

        public static PxFindersCollection Finders
        {
            get 
            {
                if (_finders == null)
                {
                    _finders = PxFindersCollection.Instance;
                }
                return _finders;
            }
        }

        public bool Error
        {
            get;
            private set;
        }

        public NorvoLiaNode Root
        {
            get;
            private set;
        }

        public IFileUpdaterLog Logger
        {
            get;
            set;
        }

        #endregion
        #region Public functions

        public virtual void ParseFolder(string pth)
        {
            ParseFolder(pth, null);
        }

        /// <summary>
        /// Each call starts a new tree with the given path as the root name and replaces Root and
        /// Logger; the logger may be null.
        /// </summary>
        public virtual void ParseFolder(string pth, IFileUpdaterLog logger)
        {
            Root = new NorvoLiaFolderNode();
            Root.Name = pth;

            Logger = logger;
            Error = false;

            RecursiveParse(Root);
        }

        /// <summary>
        /// Subfolders are scanned depth-first before the files of the current folder, and each
        /// folder node gets an empty version. Directory errors are not caught here, so an
        /// unreadable folder throws out of ParseFolder.
        /// </summary>
        protected virtual void RecursiveParse(NorvoLiaNode node)
        {
            string ver = "";

            if (node == null) return;

            // scorro le directory
            string[] subDirs = Directory.GetDirectories(node.FullPath);
            foreach (var v in subDirs)
            {
                NorvoLiaFolderNode subNode = new NorvoLiaFolderNode();
                subNode.Name = Path.GetFileName(v);
                subNode.Version = "";
                node.Childs.Add(subNode);

                RecursiveParse(subNode);
            }

            // scorro i file estraendo la versione
            string[] subFiles = Directory.GetFiles(node.FullPath);

            foreach (var filename in subFiles)
            {
                string f = filename.ToLower();

                // Exclusion by full path is checked first, before anything is logged.
                if (ExcludeFiles.Contains(f))
                    continue;

                WriteLog(FileUpdaterLogType.Info, "Load file: '" + f + "'...");

                string ext = Path.GetExtension(filename).ToLower();

                // se l'estensione del file è compresa tra quelle sempre considerate
                if (IncludedExtensions.Contains(ext))
                {
                    // Files with a listed extension bypass the text exclusions and the finders and
                    // always get "-1", which NorvoLiaDiff skips when checkUnversioned is set.
                    ver = "-1";

                    WriteLog(FileUpdaterLogType.Info, "Version:" + ver + "\n");

                    node.Childs.Add(Path.GetFileName(filename), ver);
                    continue;
                }


                string fn = filename.ToLower();

                foreach (var txt in ExcludeFileWithText)
                {
                    string t = txt.ToLower();
                    
                    if (fn.Contains(t))
                    {
                        WriteLog(FileUpdaterLogType.Info, "Excluded\n");
                        // Emptying the name marks the file as excluded for the check below.
                        fn = string.Empty;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(fn))
                {
                    WriteLog(FileUpdaterLogType.Info, "NoName\n");
                    continue;
                }
                
                // A file whose extension has no finder gets "-1" rather than an empty string, so
                // it is kept even when InsertNoVersioned is false.
                ver = GetFileVersion(filename);

                if (string.IsNullOrEmpty(ver) && !InsertNoVersioned)
                {
                    WriteLog(FileUpdaterLogType.Info, "NoVersioned\n");
                    continue;
                }

                // inserisce il file nel nodo corrente
                node.Childs.Add(Path.GetFileName(filename), ver);

                WriteLog(FileUpdaterLogType.Info, "Version:" + ver + "\n");
            }
        }

        /// <summary>
        /// The finder is chosen by the lowercase extension and is given the lowercase full path; an
        /// empty name returns an empty version without a lookup.
        /// </summary>
        protected string GetFileVersion(string filename)
        {
            string filenameLow = filename.ToLower();

            if (string.IsNullOrEmpty(filenameLow))
                return string.Empty;

            string ext = Path.GetExtension(filenameLow);
            WriteLog(FileUpdaterLogType.Info, "(Extension :" + ext + ")  ");

            NorvoLia.Finders.INorvoLiaVersionFinder finder = Finders.GetFinder(ext);
            if (finder == null)
            {
                WriteLog(FileUpdaterLogType.Info, "Finder nums : " + Finders.Count +"\n");
                WriteLog(FileUpdaterLogType.Info, "Finder not found\n");

                return "-1";
            }

            return finder.FindVersion(filenameLow);
        }

        /// <summary>
        /// Returns false on any exception, such as a missing file, malformed XML, or a Dir or File
        /// element without its attributes, which surfaces as a null reference in RecursiveLoad. A
        /// document with no UpdateData element returns true and leaves Root as it was.
        /// </summary>
        public virtual bool Load(string pth)
        {
            XmlDocument doc = new XmlDocument();
            bool ok = true;

            try
            {
                doc.Load(pth);

                XmlNodeList nList = doc.GetElementsByTagName("UpdateData");
                if (nList != null && nList.Count > 0)
                {
                    // Only the first child of the first UpdateData element is read, and it is
                    // expected to be the root Dir.
                    XmlNode node = nList[0].ChildNodes[0];
                    RecursiveLoad(null, node);
                }
            }
            catch (Exception ex)
            {
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// The first Dir reached with no parent becomes Root; nested Dir elements recurse, File
        /// elements become leaves, and elements with other names are ignored. A File with no parent
        /// throws, which Load reports as false.
        /// </summary>
        protected virtual void RecursiveLoad(NorvoLiaNode parent, XmlNode node)
        {
            if (node == null) return;

            XmlAttribute nameAttr = node.Attributes["Name"];
            XmlAttribute verAttr = node.Attributes["Version"];

            if (node.Name == "Dir")
            {
                // Crea un nuovo nodo directory
                NorvoLiaFolderNode newNode = new NorvoLiaFolderNode();
                newNode.Name = nameAttr.Value;

                // se e' la radice, che non ha nome, devo inizializzare la radice
                if (parent == null)
                    Root = newNode;
                // sei il nodo è interno, lo aggiungo ai filoli del padre
                else
                    parent.Childs.Add(newNode);

                // prosegue la costruzione dei figli anche del nodo corrente
                foreach (XmlNode xn in node.ChildNodes)
                {
                    RecursiveLoad(newNode, xn);
                }
            }
            // file
            if (node.Name == "File")
            {
                NorvoLiaNode newNode = new NorvoLiaNode();
                newNode.Name = nameAttr.Value;
                newNode.Version = verAttr.Value;
                parent.Childs.Add(newNode);
            }
        }

        /// <summary>
        /// Root must be set, or this throws before anything is written. The root name is swapped
        /// for the placeholder only while writing and restored in the finally, even if saving
        /// fails, so the in-memory tree keeps its real path.
        /// </summary>
        public virtual void Save(string pth)
        {
            PxXmlOutput output = new PxXmlOutput();
            output.XmlDeclaration().
            Node("UpdateData").Within();
            
            string sav = Root.Name;
            Root.Name = APP_PATH_DEF;
            try
            {
                RecursiveSave(output, Root);

                output.EndWithin();

                output.GetXmlDocument().Save(pth);
            }
            finally
            {
                Root.Name = sav;
            }
        }
        
        /// <summary>
        /// Folder nodes become Dir and all others File, each with Name and Version attributes;
        /// children are nested only when Childs is not null, matching what RecursiveLoad reads
        /// back.
        /// </summary>
        protected void RecursiveSave(PxXmlOutput output, NorvoLiaNode node)
        {
            string strType = "File";

            // elemento di salvataggio
            if (node is NorvoLiaFolderNode) strType = "Dir";
            
            output.Node(strType).
                      Attribute("Name", node.Name).
                      Attribute("Version", node.Version);

            if (node.Childs != null)
            {
                output.Within();

                // gestisce la scrittura su xml dei figli
                foreach (var v in node.Childs)
                {
                    RecursiveSave(output, v);
                }

                output.EndWithin();
            }
        }

        /// <summary>
        /// Returns an empty string when no tree has been built or loaded.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (Root != null) sb.AppendLine(Root.ToString(""));
            return sb.ToString();
        }
        private void WriteLog(FileUpdaterLogType typ, string str)
        {
            if (Logger == null) return;
            
            Logger.Log(typ, str);
        }
        #endregion  
    }
}
