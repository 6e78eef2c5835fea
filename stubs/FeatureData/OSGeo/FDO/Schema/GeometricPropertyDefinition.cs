// Stand-in for the feature data objects API's GeometricPropertyDefinition: a geometry property and its allowed types.
namespace OSGeo.FDO.Schema
{
    public class GeometricPropertyDefinition : PropertyDefinition
    {
        public GeometricPropertyDefinition(string name, string description) : base(name, description)
        {
        }

        /// <summary>Bit flags of the allowed geometric types: point 1, curve 2, surface 4, solid 8.</summary>
        public int GeometryTypes { get; set; }

        public override PropertyType PropertyType => PropertyType.PropertyType_GeometricProperty;

        /// <summary>The name of the spatial context the geometry's coordinates belong to.</summary>
        public string SpatialContextAssociation { get; set; }
    }
}
