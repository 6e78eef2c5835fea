// Stand-in for the sync service's record of one modified feature: its class, id, states and values on the target side.
namespace Autodesk.Gis.Map.Platform.SyncService
{
    internal class SyncFeatureChange
    {
        public string ClassName { get; set; }

        public long Fid { get; set; }

        public EditStateType EditState { get; set; }

        public ConflictType Conflict { get; set; }

        /// <summary>How the feature changed on the target side (New, Modified or Deleted), also when it is in conflict.</summary>
        public EditStateType TargetEdit { get; set; }

        public MergeStateType MergeState { get; set; }
    }
}
