// Stand-in for the feature data objects API's ICreateDataStore: creates a data store on the connection's server.
using OSGeo.FDO.Connections;

namespace OSGeo.FDO.Commands.DataStore
{
    public interface ICreateDataStore : ICommand
    {
        /// <summary>The data store's own properties, such as its DataStore name.</summary>
        IConnectionPropertyDictionary DataStoreProperties { get; }

        void Execute();
    }
}
