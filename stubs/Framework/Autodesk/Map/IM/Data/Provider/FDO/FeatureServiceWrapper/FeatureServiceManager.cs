// Stand-in for the framework's feature service wrapper: a connection's feature source as the map server's resource identifier.
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Data.Provider.FDO.FeatureServiceWrapper
{
    public class FeatureServiceManager
    {
        /// <summary>The resource identifier of the feature source; null when the connection has none.</summary>
        public MgResourceIdentifier GetTranslatedFeatureSourceIdentifer(string featureSource)
        {
            return string.IsNullOrEmpty(featureSource) ? null : new MgResourceIdentifier(featureSource);
        }
    }
}
