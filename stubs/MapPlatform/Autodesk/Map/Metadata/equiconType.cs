// Stand-in for the map platform's FGDC metadata class equiconType: equidistant conic projection parameters.
namespace Autodesk.Map.Metadata
{
    public class equiconType
    {
        public double[] stdparll;
        public double longcm;
        public double latprjo;
        public double feast;
        public double fnorth;
    }
}
