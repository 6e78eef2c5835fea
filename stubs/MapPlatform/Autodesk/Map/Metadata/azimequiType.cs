// Stand-in for the map platform's FGDC metadata class azimequiType: azimuthal equidistant projection parameters.
namespace Autodesk.Map.Metadata
{
    public class azimequiType
    {
        public double longcm;
        public double latprjo;
        public double feast;
        public double fnorth;
    }
}
