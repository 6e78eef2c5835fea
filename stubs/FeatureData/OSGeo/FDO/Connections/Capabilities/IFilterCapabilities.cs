// Stand-in for the feature data objects filter capabilities of a provider.
using OSGeo.FDO.Filter;

namespace OSGeo.FDO.Connections.Capabilities
{
    public interface IFilterCapabilities
    {
        ConditionType[] ConditionTypes { get; }

        DistanceOperations[] DistanceOperations { get; }

        SpatialOperations[] SpatialOperations { get; }
    }
}
