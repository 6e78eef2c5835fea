// Stand-in for the map platform's expression editor boundary that a caller defines.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class DefinedBoundaryDetails
    {
    }
}
