// Stand-in for the map platform's FGDC metadata class albersType: Albers conical equal area projection parameters.
namespace Autodesk.Map.Metadata
{
    public class albersType
    {
        public double[] stdparll;
        public double longcm;
        public double latprjo;
        public double feast;
        public double fnorth;
    }
}
