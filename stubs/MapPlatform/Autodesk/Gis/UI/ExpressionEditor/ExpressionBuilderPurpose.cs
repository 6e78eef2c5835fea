// Stand-in for the map platform's expression editor purposes: what the expression is built for.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public enum ExpressionBuilderPurpose
    {
        Filter,
        DataFilter,
        QueryData,
        ClassPropertyMappingControl
    }
}
