// Stand-in for the map platform's FGDC metadata class lambertaType: Lambert azimuthal equal area projection parameters.
namespace Autodesk.Map.Metadata
{
    public class lambertaType
    {
        public double longpc;
        public double latprjc;
        public double feast;
        public double fnorth;
    }
}
