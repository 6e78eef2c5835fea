// Stand-in for the map platform's event data before an editing command erases map features: the selected features and whether the user is to confirm.
using System;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapBulkFeaturesToBeErasedEventArgs : EventArgs
    {
        public AcMapBulkFeaturesToBeErasedEventArgs(AcMapSelection featuresToBeErased, bool displayConfirmationDialog)
        {
            FeaturesToBeErased = featuresToBeErased;
            DisplayConfirmationDialog = displayConfirmationDialog;
        }

        public AcMapSelection FeaturesToBeErased { get; }

        public bool DisplayConfirmationDialog { get; }
    }
}
