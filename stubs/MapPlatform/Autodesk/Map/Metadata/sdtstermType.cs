// Stand-in for the map platform's FGDC metadata class sdtstermType: SDTS term: object type and count.
namespace Autodesk.Map.Metadata
{
    public class sdtstermType
    {
        public string sdtstype;
        public string ptvctcnt;
    }
}
