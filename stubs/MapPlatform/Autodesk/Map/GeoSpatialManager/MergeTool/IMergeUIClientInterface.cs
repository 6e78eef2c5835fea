// Stand-in for the map platform's merge client: what the merge tool asks of the data model it merges.
using Autodesk.Gis.Map.Platform.SyncService;

namespace Autodesk.Map.GeoSpatialManager.MergeTool
{
    public interface IMergeUIClientInterface
    {
        /// <summary>The sync service between the enterprise and the edited databases; null when they are not both connected.</summary>
        SyncService GetSyncService();

        /// <summary>Whether the change list can be merged as chosen (no feature merged without what it depends on).</summary>
        bool CanMergeTheCurrentChangeList(bool showError);
    }
}
