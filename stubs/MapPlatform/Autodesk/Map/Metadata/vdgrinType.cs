// Stand-in for the map platform's FGDC metadata class vdgrinType: van der Grinten projection parameters.
namespace Autodesk.Map.Metadata
{
    public class vdgrinType
    {
        public double longcm;
        public double feast;
        public double fnorth;
    }
}
