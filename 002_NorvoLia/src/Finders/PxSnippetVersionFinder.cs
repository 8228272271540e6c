/*
 * Loads a .snippet file as XML and returns the inner text of the first Version element in document
 * order, or an empty string when there is none.
 */
using System;
using System.Xml;

namespace NorvoLia.Finders
{
    public class PxSnippetVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.SNIPPET; } }

        public string FindVersion(string file)
        {
            XmlDocument xml = new XmlDocument();
            string result = string.Empty;

            try
            {
                xml.Load(file);
                XmlNodeList nodelist = xml.GetElementsByTagName("Version");

                if (nodelist.Count > 0)
                {
                    result = nodelist[0].InnerText;
                }
            }
            catch
            {
                // A missing file or invalid XML is swallowed here and reported as an empty
                // version.
                result = string.Empty;
            }

            return result;
        }
    }
}
