// Stand-in for the sync service's industry model target provider: the side features are extracted to and edited in.
using OSGeo.FDO.Connections;

namespace Autodesk.Gis.Map.Platform.SyncService
{
    public class SyncIMTargetProvider : SyncProvider
    {
        private SyncIMTargetProvider(IConnection connection)
            : base(connection)
        {
        }

        public static SyncIMTargetProvider CreateSyncProvider(IConnection connection) => new SyncIMTargetProvider(connection);
    }
}
