// Stand-in for the map platform's expression editor boundary that a caller defines (no caller reads its shape).
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class DefinedBoundaryDetails
    {
    }
}
