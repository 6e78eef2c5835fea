// Stand-in for the map platform's FGDC metadata class transmerType: transverse Mercator projection parameters.
namespace Autodesk.Map.Metadata
{
    public class transmerType
    {
        public double sfctrmer;
        public double longcm;
        public double latprjo;
        public double feast;
        public double fnorth;
    }
}
