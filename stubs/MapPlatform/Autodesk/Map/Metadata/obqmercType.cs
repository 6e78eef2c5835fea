// Stand-in for the map platform's FGDC metadata class obqmercType: oblique Mercator projection parameters.
namespace Autodesk.Map.Metadata
{
    public class obqmercType
    {
        public double Item;
        public double latprjo;
        public double feast;
        public double fnorth;
    }
}
