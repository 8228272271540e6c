/*
 * Builds a help item from one HTML page on disk. The page is read and parsed, and only a page that
 * parses without errors and has at least one meta tag yields an item. The title comes from the
 * title element. The meta tags named ID, ParentID, OrderID, Version, InToc and HelpKeyword fill
 * the other properties, and any other meta name is ignored. The Filename and Code setters raise
 * change notifications through the base class. Failures are written to the provider's log when a
 * provider is given, and the caller receives null instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using HtmlAgilityPack;


namespace Velrazo.Help.Data.Html
{
    public class PxHtmlHelpItem : PxHelpObjectBase, IPxHelpItem
    {
        public PxHtmlHelpItem()
        {
            // Pages are listed in the table of contents unless an InToc meta value says otherwise.
            IsInToc = true;
            HelpKeywords = new PxHelpKeywordDatasCollection();
        }


        /// <summary>
        /// Backing fields start as empty strings, not null.
        /// </summary>
        protected string _filename = "";
        protected string _code = "";


        #region IPxHelpItem Members

        /// <summary>
        /// Htm file
        /// </summary>
        public string Filename
        {
            get { return _filename; }
            set
            {
                _filename = value;
                OnPropertyChanged("Filename");
            }
        }

        /// <summary>
        /// Htm raw code
        /// </summary>
        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                OnPropertyChanged("Code");
            }
        }

        /// <summary>
        /// Help Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Help ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Parent Help ID
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// Order in Parent Help ID
        /// </summary>
        public int OrderID { get; set; }

        /// <summary>
        /// Is in toc
        /// </summary>
        public bool IsInToc { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// HelpKeywords
        /// </summary>
        public PxHelpKeywordDatasCollection HelpKeywords { get; private set; }

        #endregion

        /// <summary>
        /// Get help item from html file
        /// </summary>
        /// <param name="filename">Filename of html file</param>
        /// <param name="enableEdit">Enable edit raw code</param>
        /// <param name="provider">Help provider</param>
        /// <returns>Help item</returns>
        public static IPxHelpItem FromFile(string filename, bool enableEdit, IPxHelpProvider provider)
        {
            //---- step.1 ----
            //create html item
            IPxHelpItem item = null;

            //try to parse htm
            HtmlDocument doc = new HtmlDocument();
            // Any exception from reading or parsing, such as a missing file, is caught below,
            // logged and turned into a null result.
            try
            {
                string code = File.ReadAllText(filename);
                doc.LoadHtml(code);

                // Any parse error rejects the whole page; the reasons are joined one per line into
                // a single log entry.
                if ((doc.ParseErrors != null) && (doc.ParseErrors.Count() > 0))
                {
                    if (provider != null)
                    {
                        System.Text.StringBuilder builder = new System.Text.StringBuilder();
                        foreach (HtmlParseError err in doc.ParseErrors)
                        {
                            builder.AppendLine(err.Reason);
                        }
                        provider.Log(builder.ToString(), null);
                    }
                    return item;
                }

                HtmlNodeCollection metas = doc.DocumentNode.SelectNodes("//meta");
                // A page with no meta tag is not taken as a help page, so item stays null and null
                // is returned.
                if ((metas != null) && (metas.Count > 0))
                {
                    item = new PxHtmlHelpItem();
                    item.Filename = filename;

                    //load title from <title>
                    HtmlNode nTitle = doc.DocumentNode.SelectSingleNode(@"//title");
                    // Without a title element the bare file name is used, e.g. "C:\help\intro.htm"
                    // gives "intro.htm".
                    if (nTitle != null) item.Title = nTitle.InnerText;
                    else item.Title = Path.GetFileName(filename);

                    //load other config from <meta>
                    foreach (HtmlNode meta in metas)
                    {
                        // A missing name or content attribute reads as an empty string, and key
                        // matching is case-sensitive, so "id" is ignored.
                        string key = meta.GetAttributeValue("name", "");
                        string val = meta.GetAttributeValue("content", "");

                        // When a single-valued meta name repeats, the later tag overwrites the
                        // earlier one.
                        if (key == "ID") { item.ID = val; continue; }
                        if (key == "ParentID") { item.ParentID = val; continue; }
                        if (key == "OrderID")
                        {
                            // A value that is not an integer, e.g. empty or "abc", throws and sets
                            // OrderID to 0; "12" gives 12.
                            try { item.OrderID = Convert.ToInt32(val); continue; }
                            catch { item.OrderID = 0; continue; }
                        }
                        if (key == "Version")
                        {
                            try { item.Version = val; continue; }
                            catch { item.Version = "n/a"; continue; }
                        }
                        if (key == "InToc")
                        {
                            // Convert.ToBoolean accepts "true" or "false" in any letter case;
                            // anything else, e.g. "yes", falls back to true and keeps the page
                            // listed.
                            try { item.IsInToc = Convert.ToBoolean(val); continue; }
                            catch { item.IsInToc = true; continue; }
                        }
                        if (key == "HelpKeyword")
                        {
                            try
                            {
                                // Each HelpKeyword tag adds one entry that points back to this
                                // item, so a page can carry several keywords, repeats included.
                                PxHelpKeywordData keyItem = new PxHelpKeywordData();
                                keyItem.Key = val;
                                keyItem.Item = item;
                                item.HelpKeywords.Add(keyItem);
                            }
                            catch { }
                            continue;
                        }
                    }

                    // The raw HTML is kept only when editing is enabled; otherwise Code stays
                    // empty.
                    if (enableEdit) item.Code = code;
                }
            }
            catch (Exception ex)
            {
                item = null;

                if (provider != null) provider.Log(ex.Message, ex);
            }

            //---- step.99 ----
            return item;
        }
    }
}
