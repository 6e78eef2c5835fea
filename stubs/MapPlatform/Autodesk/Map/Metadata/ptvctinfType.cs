// Stand-in for the map platform's FGDC metadata class ptvctinfType: point and vector object information; Items holds the SDTS terms.
namespace Autodesk.Map.Metadata
{
    public class ptvctinfType
    {
        public object[] Items;
    }
}
