// Stand-in for the framework's document connection: the data-layer connection of one document's database.
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.Data
{
    public class TBConnection : Connection
    {
        public TBConnection(ConnectionIdentifier identifier)
            : base(identifier)
        {
        }

        /// <summary>The name of the document this connection belongs to.</summary>
        public string DocumentName { get; set; }
    }
}
