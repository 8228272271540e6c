/*
 * Loads a .codegen file as XML and returns the inner text of the first Version element found at
 * any depth, or an empty string when none exists.
 */
using System;
using System.Xml;

namespace NorvoLia.Finders
{
    class PxCodegenVersionFinder : INorvoLiaVersionFinder
    {
        public string Extension { get { return PxVersionFinderDefines.CODEGEN; } }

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
                // A missing file, unreadable content or invalid XML all end here with an empty
                // result.
                result = string.Empty;
            }

            return result;
        }
    }
}
