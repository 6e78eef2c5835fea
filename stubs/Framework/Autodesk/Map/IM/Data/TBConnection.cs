// Stand-in for the framework's document connection: the data-layer connection of one document's database.
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.Data
{
    public class TBConnection : Connection
    {
        public TBConnection(Provider.ConnectionIdentifier.ConnectionIdentifier identifier)
            : base(identifier)
        {
        }
    }
}
