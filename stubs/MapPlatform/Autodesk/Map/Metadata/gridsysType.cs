// Stand-in for the map platform's FGDC metadata class gridsysType: grid coordinate system; Item holds the grid parameters.
namespace Autodesk.Map.Metadata
{
    public class gridsysType
    {
        public string gridsysn;
        public object Item;
    }
}
