// Stand-in for the map platform's FGDC metadata class modsakType: modified stereographic for Alaska projection parameters.
namespace Autodesk.Map.Metadata
{
    public class modsakType
    {
        public double feast;
        public double fnorth;
    }
}
