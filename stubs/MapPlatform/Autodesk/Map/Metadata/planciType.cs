// Stand-in for the map platform's FGDC metadata class planciType: planar coordinate information.
namespace Autodesk.Map.Metadata
{
    public class planciType
    {
        public string plandu;
    }
}
