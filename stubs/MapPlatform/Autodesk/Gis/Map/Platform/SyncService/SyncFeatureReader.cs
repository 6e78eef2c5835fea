// Stand-in for the sync service's reader of modified features over a list the service computed.
using System;
using System.Collections.Generic;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Expression;

namespace Autodesk.Gis.Map.Platform.SyncService
{
    internal class SyncFeatureReader : ISyncFeatureReader
    {
        private readonly IList<SyncFeatureChange> changes;
        private int index = -1;

        public SyncFeatureReader(IList<SyncFeatureChange> changes)
        {
            this.changes = changes;
        }

        private SyncFeatureChange Current
        {
            get
            {
                if (index < 0 || index >= changes.Count)
                    throw new InvalidOperationException("The reader stands on no feature.");
                return changes[index];
            }
        }

        public bool ReadNext() => ++index < changes.Count;

        public string ClassName => Current.ClassName;

        public EditStateType EditState => Current.EditState;

        public MergeStateType MergeState => Current.MergeState;

        public bool IsConflicted => Current.Conflict != ConflictType.None;

        public ConflictType Conflict => Current.Conflict;

        public PropertyValueCollection Identity => FidValue(Current.Fid);

        public PropertyValueCollection OriginalIdentity => Current.TargetEdit == EditStateType.New ? null : FidValue(Current.Fid);

        public long GetInt64(string propertyName)
        {
            if (!string.Equals(propertyName, "FID", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The reader holds the FID only: " + propertyName);
            return Current.Fid;
        }

        private static PropertyValueCollection FidValue(long fid)
        {
            var identity = new PropertyValueCollection();
            identity.Add(new PropertyValue("FID", new Int64Value(fid)));
            return identity;
        }
    }
}
