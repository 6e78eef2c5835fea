// Stand-in for the map platform's event data before a feature is written: a handler may cancel the write, or handle it (write it itself), and may ask for the handled write to be recorded for undo.
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapFeatureToBeEventArgs : AcMapFeatureEventArgs
    {
        private readonly AcMapFeature originalFeature;
        private bool cancelled;
        private bool handled;

        /// <param name="originalFeature">The feature as it is stored before an update; null for an insert or delete.</param>
        public AcMapFeatureToBeEventArgs(MgResourceIdentifier resourceIdentifier, AcMapFeature feature, AcMapFeature originalFeature, bool undoing)
            : base(resourceIdentifier, feature, undoing)
        {
            this.originalFeature = originalFeature;
        }

        public AcMapFeature GetOriginalFeature() => originalFeature;

        public void SetCancelled()
        {
            cancelled = true;
        }

        public bool GetCancelled() => cancelled;

        public void SetHandled()
        {
            handled = true;
        }

        public bool GetHandled() => handled;

        /// <summary>Asks for the handled write to be recorded for undo; there is no undo record here.</summary>
        public void SetRecordForUndo()
        {
        }
    }
}
