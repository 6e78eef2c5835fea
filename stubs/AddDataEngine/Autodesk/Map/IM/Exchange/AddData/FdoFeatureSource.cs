// Stand-in for the add-data engine's source of a map feature source: read through the feature service's connection to it.
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Exchange.AddData.Framework;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Exchange.AddData
{
    [SupportsMergeback]
    public class FdoFeatureSource : FdoDataSource
    {
        private MgResourceIdentifier identifier;

        /// <summary>The feature source; setting it connects to it.</summary>
        public MgResourceIdentifier Identifier
        {
            get { return identifier; }
            set
            {
                identifier = value;
                var featureService = (AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);
                ConnectionInfo.Connection = featureService.GetFdoConnection(value);
                ConnectionInfo.ProviderName = ConnectionInfo.Connection.ConnectionInfo.ProviderName;
                ConnectionInfo.ConnectionString = ConnectionInfo.Connection.ConnectionString;
            }
        }
    }
}
