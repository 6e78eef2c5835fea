// Stand-in for the framework's data-layer connection: its identifier and the map feature source that shows its data.
using System;

namespace Autodesk.Map.IM.Data.Provider
{
    public class Connection : IDisposable
    {
        public Connection(ConnectionIdentifier identifier)
        {
            Identifier = identifier ?? throw new ArgumentNullException(nameof(identifier));
        }

        public ConnectionIdentifier Identifier { get; }

        /// <summary>The resource id of the feature source the map reads this database through.</summary>
        public string FeatureSource { get; set; }

        public virtual void Dispose()
        {
        }
    }
}
