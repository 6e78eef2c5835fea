using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// Base of the GML schema classes: each wraps one XML element (DomNode) and reads its child
    /// elements by local name, whatever their prefix. A class made with its parameterless
    /// constructor starts as a new element in the GML namespace of GmlConverterSettings; adding
    /// it to a parent moves it under the parent with the member's element name.
    /// </summary>
    public abstract class Node
    {
        protected Node(XmlNode node)
        {
            DomNode = node;
        }

        protected Node(string localName)
        {
            var document = new XmlDocument();
            DomNode = document.AppendChild(document.CreateElement("gml", localName, GmlConverterSettings.Instance.GmlNamespace));
        }

        public XmlNode DomNode { get; private set; }

        protected int ChildCount(string localName)
        {
            int count = 0;
            foreach (XmlNode child in DomNode.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.LocalName == localName)
                {
                    count++;
                }
            }
            return count;
        }

        protected XmlNode ChildAt(string localName, int index)
        {
            foreach (XmlNode child in DomNode.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.LocalName == localName && index-- == 0)
                {
                    return child;
                }
            }
            throw new System.ArgumentOutOfRangeException(nameof(index), $"No {localName} element at that index.");
        }

        protected void AppendChild(string localName, Node child)
        {
            XmlDocument document = DomNode.OwnerDocument;
            XmlElement element = document.CreateElement(DomNode.Prefix, localName, DomNode.NamespaceURI);
            foreach (XmlAttribute attribute in child.DomNode.Attributes)
            {
                element.Attributes.Append((XmlAttribute)document.ImportNode(attribute, true));
            }
            foreach (XmlNode grandChild in child.DomNode.ChildNodes)
            {
                element.AppendChild(document.ImportNode(grandChild, true));
            }
            DomNode.AppendChild(element);
            child.DomNode = element;
        }
    }
}
