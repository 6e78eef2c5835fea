// Stand-in for the framework's system connection: the registry of the documents (databases) a workspace knows, held in memory.
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.Data.Sys
{
    public class SysConnection : Connection
    {
        public SysConnection(Provider.ConnectionIdentifier.ConnectionIdentifier identifier)
            : base(identifier)
        {
        }

        public DocumentCollection Documents { get; } = new DocumentCollection();
    }
}
