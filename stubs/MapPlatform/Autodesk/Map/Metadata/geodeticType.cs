// Stand-in for the map platform's FGDC metadata class geodeticType: geodetic model.
namespace Autodesk.Map.Metadata
{
    public class geodeticType
    {
        public string horizdn;
        public string ellips;
        public double semiaxis;
        public double denflat;
    }
}
