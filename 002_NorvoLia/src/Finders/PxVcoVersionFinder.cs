/*
 * Loads a .vco file as XML and returns the inner text of the first Version element at any depth,
 * or an empty string when none exists.
 */
using System;
using System.Xml;

namespace NorvoLia.Finders
{
    class PxVcoVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.VCO; } }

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
                // Load and parse errors give an empty result instead of an exception.
                result = string.Empty;
            }

            return result;
        }
    }
}
