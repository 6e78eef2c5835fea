// Stand-in for the map platform's FGDC metadata class gnomonicType: gnomonic projection parameters.
namespace Autodesk.Map.Metadata
{
    public class gnomonicType
    {
        public double longpc;
        public double latprjc;
        public double feast;
        public double fnorth;
    }
}
