// Stand-in for the map platform's FGDC metadata class utmType: universal transverse Mercator grid parameters.
namespace Autodesk.Map.Metadata
{
    public class utmType
    {
        public string utmzone;
        public transmerType transmer;
    }
}
