// Stand-in for the sync service's industry model source provider: the side features are extracted from and checked in to.
using OSGeo.FDO.Connections;

namespace Autodesk.Gis.Map.Platform.SyncService
{
    public class SyncIMSourceProvider : SyncProvider
    {
        private SyncIMSourceProvider(IConnection connection)
            : base(connection)
        {
        }

        public static SyncIMSourceProvider CreateSyncProvider(IConnection connection) => new SyncIMSourceProvider(connection);
    }
}
