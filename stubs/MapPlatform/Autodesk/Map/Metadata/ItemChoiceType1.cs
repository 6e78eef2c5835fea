// Stand-in for the map platform's FGDC metadata enum ItemChoiceType1: which element a polar stereographic Item holds.
namespace Autodesk.Map.Metadata
{
    public enum ItemChoiceType1
    {
        stdparll,
        sfprjorg
    }
}
