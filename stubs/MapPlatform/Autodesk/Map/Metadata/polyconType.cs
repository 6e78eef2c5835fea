// Stand-in for the map platform's FGDC metadata class polyconType: polyconic projection parameters.
namespace Autodesk.Map.Metadata
{
    public class polyconType
    {
        public double longcm;
        public double latprjo;
        public double feast;
        public double fnorth;
    }
}
