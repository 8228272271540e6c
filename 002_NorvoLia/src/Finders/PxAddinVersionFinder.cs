/*
 * Loads an .addin file as XML and returns the inner text of the first Version element in document
 * order, at any depth, or an empty string when there is none.
 */
using System;
using System.Xml;

namespace NorvoLia.Finders
{
    public class PxAddinVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.ADDIN; } }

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
                // Any exception, such as a missing file or malformed XML, gives an empty result.
                result = string.Empty;
            }

            return result;
        }
    }
}
