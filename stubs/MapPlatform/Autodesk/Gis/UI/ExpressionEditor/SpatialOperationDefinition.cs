// Stand-in for the map platform's expression editor spatial operation: a way of selecting with a kind of boundary.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class SpatialOperationDefinition
    {
        public SpatialOperationDefinition(SelectionType selectionType, BoundaryType boundaryType)
        {
            SelectionType = selectionType;
            BoundaryType = boundaryType;
        }

        public SelectionType SelectionType { get; }

        public BoundaryType BoundaryType { get; }
    }
}
