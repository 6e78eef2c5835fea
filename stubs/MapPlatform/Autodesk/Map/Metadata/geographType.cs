// Stand-in for the map platform's FGDC metadata class geographType: geographic coordinate system.
namespace Autodesk.Map.Metadata
{
    public class geographType
    {
        public double latres;
        public double longres;
        public string geogunit;
    }
}
