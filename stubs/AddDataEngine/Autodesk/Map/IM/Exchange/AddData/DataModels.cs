// Stand-in for the add-data engine's data models of a target: the schemas its classes are offered in, and the feature data schema of its store.
using OSGeo.FDO.Schema;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public class DataModels
    {
        public DataModels(FeatureSchemaCollection featureSchemas, FeatureSchema originalFdoFeatureSchema)
        {
            FeatureSchemas = featureSchemas;
            OriginalFdoFeatureSchema = originalFdoFeatureSchema;
        }

        /// <summary>The schemas whose classes features are written into.</summary>
        public FeatureSchemaCollection FeatureSchemas { get; }

        /// <summary>The schema of the store's own classes.</summary>
        public FeatureSchema OriginalFdoFeatureSchema { get; }
    }
}
