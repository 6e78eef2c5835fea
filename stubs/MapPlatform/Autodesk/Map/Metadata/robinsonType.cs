// Stand-in for the map platform's FGDC metadata class robinsonType: Robinson projection parameters.
namespace Autodesk.Map.Metadata
{
    public class robinsonType
    {
        public double longpc;
        public double feast;
        public double fnorth;
    }
}
