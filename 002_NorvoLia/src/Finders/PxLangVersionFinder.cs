/*
 * Loads a .lang file as XML and returns the inner text of the first Version element in document
 * order, or an empty string when it is absent.
 */
using System;
using System.Xml;

namespace NorvoLia.Finders
{
    public class PxLangVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.LANG; } }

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
                // Missing files and malformed XML both end here, with an empty version.
                result = string.Empty;
            }

            return result;
        }
    }
}
