// Stand-in for the feature data objects API's schema capabilities of a connection.
namespace OSGeo.FDO.Connections.Capabilities
{
    public interface ISchemaCapabilities
    {
        bool SupportsMultipleSchemas { get; }
    }
}
