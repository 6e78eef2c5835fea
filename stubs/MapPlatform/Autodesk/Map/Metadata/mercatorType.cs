// Stand-in for the map platform's FGDC metadata class mercatorType: Mercator projection parameters; Item is a standard parallel or a scale factor as ItemElementName says.
namespace Autodesk.Map.Metadata
{
    public class mercatorType
    {
        public double Item;
        public ItemChoiceType ItemElementName;
        public double longcm;
        public double feast;
        public double fnorth;
    }
}
