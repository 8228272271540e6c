using System.Collections.Generic;
using System.Xml;

namespace NorvoLia.Data
{
    /// <summary>
    /// Writes an XML document node by node: Node adds an element to the current parent,
    /// Attribute sets an attribute of the last node added, Within makes the last node the parent
    /// of the nodes that follow and EndWithin goes back to the parent before it.
    /// </summary>
    public class PxXmlOutput
    {
        private XmlDocument _doc = new XmlDocument();
        private Stack<XmlNode> _parents = new Stack<XmlNode>();
        private XmlNode _parent;
        private XmlElement _last;

        public PxXmlOutput()
        {
            _parent = _doc;
        }

        public PxXmlOutput XmlDeclaration()
        {
            _doc.AppendChild(_doc.CreateXmlDeclaration("1.0", "utf-8", null));
            return this;
        }

        public PxXmlOutput Node(string name)
        {
            _last = _doc.CreateElement(name);
            _parent.AppendChild(_last);
            return this;
        }

        public PxXmlOutput Attribute(string name, string value)
        {
            _last.SetAttribute(name, value);
            return this;
        }

        public PxXmlOutput Within()
        {
            _parents.Push(_parent);
            _parent = _last;
            return this;
        }

        public PxXmlOutput EndWithin()
        {
            _parent = _parents.Pop();
            return this;
        }

        public XmlDocument GetXmlDocument()
        {
            return _doc;
        }
    }
}
