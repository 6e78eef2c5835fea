// Stand-in for the map platform's FGDC metadata class attrType: attribute: label and definition.
namespace Autodesk.Map.Metadata
{
    public class attrType
    {
        public string attrlabl;
        public string attrdef;
    }
}
