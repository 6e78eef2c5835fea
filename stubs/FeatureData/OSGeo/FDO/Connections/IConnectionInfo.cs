// Stand-in for the feature data objects connection information.
using System;

namespace OSGeo.FDO.Connections
{
    public interface IConnectionInfo : IDisposable
    {
        string ProviderName { get; }

        ProviderDatastoreType ProviderDatastoreType { get; }

        IConnectionPropertyDictionary ConnectionProperties { get; }
    }
}
