// Stand-in for the feature data objects API's property kinds.
namespace OSGeo.FDO.Schema
{
    public enum PropertyType
    {
        PropertyType_DataProperty,
        PropertyType_GeometricProperty
    }
}
