// Stand-in for the map platform's FGDC metadata class spaceobqType: space oblique Mercator (Landsat) projection parameters.
namespace Autodesk.Map.Metadata
{
    public class spaceobqType
    {
        public string landsat;
        public string pathnum;
        public double feast;
        public double fnorth;
    }
}
