// Stand-in for the map platform's FGDC metadata class spdoinfoType: spatial data organisation record.
namespace Autodesk.Map.Metadata
{
    public class spdoinfoType
    {
        public string direct;
        public object Item;
    }
}
