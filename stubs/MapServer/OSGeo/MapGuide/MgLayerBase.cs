// Stand-in for the map server's map layer: a name, its layer definition and the feature class it shows.
namespace OSGeo.MapGuide
{
    public class MgLayerBase
    {
        private readonly string name;
        private readonly MgResourceIdentifier layerDefinition;
        private readonly string featureSourceId;
        private readonly string featureClassName;

        public MgLayerBase(string name, MgResourceIdentifier layerDefinition, string featureSourceId, string featureClassName)
        {
            this.name = name;
            this.layerDefinition = layerDefinition;
            this.featureSourceId = featureSourceId;
            this.featureClassName = featureClassName;
        }

        public string GetName() => name;

        public MgResourceIdentifier GetLayerDefinition() => layerDefinition;

        public string GetFeatureSourceId() => featureSourceId;

        public string GetFeatureClassName() => featureClassName;

        public string FeatureClassName => featureClassName;

        /// <summary>The stand-in's feature classes keep their geometry in one property of this name.</summary>
        public string GetFeatureGeometryName() => "Geometry";
    }
}
