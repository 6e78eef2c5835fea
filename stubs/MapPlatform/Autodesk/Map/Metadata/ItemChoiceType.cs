// Stand-in for the map platform's FGDC metadata enum ItemChoiceType: which element a Mercator Item holds.
namespace Autodesk.Map.Metadata
{
    public enum ItemChoiceType
    {
        stdparll,
        sfctrmer
    }
}
