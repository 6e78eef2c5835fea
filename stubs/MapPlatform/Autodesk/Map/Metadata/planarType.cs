// Stand-in for the map platform's FGDC metadata class planarType: planar coordinate system; Item is a map projection or a grid system.
namespace Autodesk.Map.Metadata
{
    public class planarType
    {
        public object Item;
        public planciType planci;
    }
}
