// Stand-in for the map platform's FGDC metadata class lambertcType: Lambert conformal conic projection parameters.
namespace Autodesk.Map.Metadata
{
    public class lambertcType
    {
        public double[] stdparll;
        public double longcm;
        public double latprjo;
        public double feast;
        public double fnorth;
    }
}
