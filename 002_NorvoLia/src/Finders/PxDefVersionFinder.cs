/*
 * Loads a .def file as XML and returns the inner text of the first Version element in document
 * order, or an empty string when the document has none.
 */
using System;
using System.Xml;

namespace NorvoLia.Finders
{
    class PxDefVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.DEF; } }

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
                // Any load or parse failure is swallowed and reported as an empty version.
                result = string.Empty;
            }

            return result;            
        }
    }
}
