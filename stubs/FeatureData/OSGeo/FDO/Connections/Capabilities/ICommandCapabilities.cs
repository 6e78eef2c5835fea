// Stand-in for the feature data objects command capabilities of a provider.
namespace OSGeo.FDO.Connections.Capabilities
{
    public interface ICommandCapabilities
    {
        int[] Commands { get; }
    }
}
