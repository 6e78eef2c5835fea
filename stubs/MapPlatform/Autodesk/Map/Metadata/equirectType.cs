// Stand-in for the map platform's FGDC metadata class equirectType: equirectangular projection parameters.
namespace Autodesk.Map.Metadata
{
    public class equirectType
    {
        public double stdparll;
        public double longcm;
        public double feast;
        public double fnorth;
    }
}
