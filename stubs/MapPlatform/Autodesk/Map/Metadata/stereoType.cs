// Stand-in for the map platform's FGDC metadata class stereoType: stereographic projection parameters.
namespace Autodesk.Map.Metadata
{
    public class stereoType
    {
        public double longpc;
        public double latprjc;
        public double feast;
        public double fnorth;
    }
}
