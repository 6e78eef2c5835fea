// Stand-in for the sync service's reader of modified features: one feature changed on the target side (or on both) at a time.
using OSGeo.FDO.Commands;

namespace Autodesk.Gis.Map.Platform.SyncService
{
    public interface ISyncFeatureReader
    {
        /// <summary>Moves to the next modified feature; false after the last.</summary>
        bool ReadNext();

        /// <summary>The feature's class.</summary>
        string ClassName { get; }

        EditStateType EditState { get; }

        MergeStateType MergeState { get; }

        bool IsConflicted { get; }

        ConflictType Conflict { get; }

        /// <summary>The feature's identity on the target side (its FID).</summary>
        PropertyValueCollection Identity { get; }

        /// <summary>The feature's identity on the source side; null for a feature inserted on the target side.</summary>
        PropertyValueCollection OriginalIdentity { get; }

        long GetInt64(string propertyName);
    }
}
