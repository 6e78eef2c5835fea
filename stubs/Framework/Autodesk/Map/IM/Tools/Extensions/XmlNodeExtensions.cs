// Stand-in for the framework's XML helpers: the first node an XPath finds under a node.
using System.Xml;

namespace Autodesk.Map.IM.Tools.Extensions
{
    public static class XmlNodeExtensions
    {
        /// <summary>The first node the path finds; false when it finds none.</summary>
        public static bool TrySelectSingleNode(this XmlNode node, string xpath, out XmlNode found)
        {
            found = node.SelectSingleNode(xpath);
            return found != null;
        }
    }
}
