// Stand-in for the map platform's FGDC metadata class detailedType: detailed entity description: entity type and its attributes.
namespace Autodesk.Map.Metadata
{
    public class detailedType
    {
        public enttypType enttyp;
        public attrType[] attr;
    }
}
