// Stand-in for the map platform's FGDC metadata class sinusoidType: sinusoidal projection parameters.
namespace Autodesk.Map.Metadata
{
    public class sinusoidType
    {
        public double longcm;
        public double feast;
        public double fnorth;
    }
}
