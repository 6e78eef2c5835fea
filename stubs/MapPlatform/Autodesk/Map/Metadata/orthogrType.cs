// Stand-in for the map platform's FGDC metadata class orthogrType: orthographic projection parameters.
namespace Autodesk.Map.Metadata
{
    public class orthogrType
    {
        public double longpc;
        public double latprjc;
        public double feast;
        public double fnorth;
    }
}
