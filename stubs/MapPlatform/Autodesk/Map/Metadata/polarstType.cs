// Stand-in for the map platform's FGDC metadata class polarstType: polar stereographic projection parameters; Item is a standard parallel or a scale factor as ItemElementName says.
namespace Autodesk.Map.Metadata
{
    public class polarstType
    {
        public double svlong;
        public double Item;
        public ItemChoiceType1 ItemElementName;
        public double feast;
        public double fnorth;
    }
}
