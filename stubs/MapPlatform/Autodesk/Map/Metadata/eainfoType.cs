// Stand-in for the map platform's FGDC metadata class eainfoType: entity and attribute information; Items holds detailed descriptions.
namespace Autodesk.Map.Metadata
{
    public class eainfoType
    {
        public object[] Items;
    }
}
