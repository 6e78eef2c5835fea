// Stand-in for the map platform's expression editor boundary: the geometry text a caller defines.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class DefinedBoundaryDetails
    {
        public string Geometry { get; set; }
    }
}
