// Stand-in for the map platform's expression editor property: a property of a class, stored or calculated.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public interface IPropertyDefinitionInfo
    {
        OSGeo.FDO.Schema.PropertyDefinition Property { get; }

        bool IsCalculation { get; }
    }
}
