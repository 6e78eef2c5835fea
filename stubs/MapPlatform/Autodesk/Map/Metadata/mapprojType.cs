// Stand-in for the map platform's FGDC metadata class mapprojType: map projection; Item holds the projection parameters.
namespace Autodesk.Map.Metadata
{
    public class mapprojType
    {
        public string mapprojn;
        public object Item;
    }
}
