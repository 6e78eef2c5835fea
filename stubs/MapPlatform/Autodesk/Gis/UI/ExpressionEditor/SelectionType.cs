// Stand-in for the map platform's expression editor selection kinds.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public enum SelectionType
    {
        Inside,
        Crossing,
        Regular,
        Fence
    }
}
