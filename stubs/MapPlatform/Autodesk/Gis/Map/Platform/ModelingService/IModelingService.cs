// Stand-in for the map platform's modeling service: the modeling connections added over feature data connections, kept in memory.
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class IModelingService
    {
        private readonly List<IConnection> connections = new List<IConnection>();

        internal IModelingService()
        {
        }

        /// <summary>The connections added and not removed yet.</summary>
        public IList<IConnection> Connections => connections.AsReadOnly();

        /// <summary>Adds a modeling connection over the feature data connection; with <paramref name="ownsFdoConnection"/> its disposal closes that connection too.</summary>
        public IConnection AddConnection(OSGeo.FDO.Connections.IConnection fdoConnection, bool ownsFdoConnection)
        {
            var connection = new IConnection(fdoConnection, ownsFdoConnection);
            connections.Add(connection);
            return connection;
        }

        public void RemoveConnection(IConnection connection)
        {
            connections.Remove(connection);
        }
    }
}
