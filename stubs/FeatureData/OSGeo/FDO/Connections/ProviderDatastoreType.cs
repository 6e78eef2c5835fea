// Stand-in for the feature data objects API's kinds of data store a provider works on.
namespace OSGeo.FDO.Connections
{
    public enum ProviderDatastoreType
    {
        ProviderDatastoreType_RDBMS,
        ProviderDatastoreType_File,
        ProviderDatastoreType_WebServer
    }
}
