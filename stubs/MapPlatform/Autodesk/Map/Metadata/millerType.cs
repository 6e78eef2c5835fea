// Stand-in for the map platform's FGDC metadata class millerType: Miller cylindrical projection parameters.
namespace Autodesk.Map.Metadata
{
    public class millerType
    {
        public double longcm;
        public double feast;
        public double fnorth;
    }
}
