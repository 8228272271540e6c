using System.IO;
using System.Windows.Controls;
using HtmlAgilityPack;
namespace Velrazo.Help.Data.Html
{
    public class PxHtmlHelpManager : PxHelpObjectBase, IPxHelpManager
    {
        public PxHtmlHelpManager()
        {
            Toc = new PxHtmlHelpToc();
            Items = new PxHelpItemCollection();
            Keywords = new PxHelpKeywordsCollection();
        }

        private string _helpPath = "";
        private IPxHelpItem _currentItem = null;

        #region IPxHelpManager Members

        /// <summary>
        /// Path of help
        /// </summary>
        public string HelpPath
        {
            get { return _helpPath; }
            set { _helpPath = value;
            OnPropertyChanged("HelpPath");
            }
        }

        /// <summary>
        /// Items
        /// </summary>
        public PxHelpItemCollection Items { get; private set; }

        /// <summary>
        /// Toc
        /// </summary>
        public IPxHelpToc Toc { get; private set; }

        /// <summary>
        /// Provider
        /// </summary>
        public IPxHelpProvider Provider { get; set; }

        /// <summary>
        /// Help keywords
        /// </summary>
        public PxHelpKeywordsCollection Keywords { get; private set; }

        /// <summary>
        /// Topic shown
        /// </summary>
        public IPxHelpItem CurrentItem
        {
            get { return _currentItem; }
            private set
            {
                _currentItem = value;
                OnPropertyChanged("CurrentItem");
            }
        }

        /// <summary>
        /// Initialize help
        /// </summary>
        /// <param name="helpPath">Help path</param>
        /// <param name="enableEdit">Enable edit HTML raw codes</param>
        public bool Initialize(string helpPath, bool enableEdit)
        {
            // A missing folder returns false and leaves the earlier state untouched.
            if (!Directory.Exists(helpPath)) return false;

            Items.Clear();
            Toc.Nodes.Clear();
            Keywords.Clear();

            //load all help items from folder
            string[] files = Directory.GetFiles(helpPath);
            // Only files directly in the folder are read, whatever their extension; subfolders are
            // skipped.
            foreach (string file in files)
            {
                IPxHelpItem helpItem = PxHtmlHelpItem.FromFile(file, enableEdit, Provider);
                // Unreadable files and pages hidden with InToc false are left out of Items as well
                // as the table of contents.
                if (helpItem == null) continue;
                if (!helpItem.IsInToc) continue;
                Items.Add(helpItem);

                foreach (PxHelpKeywordData keyword in helpItem.HelpKeywords)
                {
                    if (!Keywords.ContainsKey(keyword.Key)) Keywords.Add(keyword.Key, new PxHelpKeywordDatasCollection());
                    Keywords[keyword.Key].Add(keyword);
                }
            }

            //create toc
            Toc.Create(Items);

            // HelpPath is set only after a successful load, so watchers see it change once loading
            // is done.
            HelpPath = helpPath;
            return true;
        }

        /// <summary>
        /// Show topic
        /// </summary>
        /// <param name="reference">Reference item</param>
        public void Show(string reference)
        {
            // An unknown reference leaves the current topic as it was.
            IPxHelpItem item = Items.FindItemFromID(reference);
            if (item == null) item = Items.FindItemFromFile(reference);
            if (item != null) CurrentItem = item;
        }
        #endregion
    }
}
