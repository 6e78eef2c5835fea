// Stand-in for the feature data objects API's FeatureClass: a class whose objects are features.
namespace OSGeo.FDO.Schema
{
    public class FeatureClass : ClassDefinition
    {
        public FeatureClass(string name, string description) : base(name, description)
        {
        }

        /// <summary>The property holding the feature's geometry; null when it has none.</summary>
        public GeometricPropertyDefinition GeometryProperty { get; set; }
    }
}
