/*
 * Loads a .hwcfg file as XML and returns the inner text of the first Version element at any depth,
 * or an empty string when there is none.
 */
using System;
using System.Xml;

namespace NorvoLia.Finders
{
    class PxHwcfgVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.HWCFG; } }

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
                // Load or parse failures, including a missing file, give an empty version instead
                // of an exception.
                result = string.Empty;
            }

            return result;
        }
    }
}
