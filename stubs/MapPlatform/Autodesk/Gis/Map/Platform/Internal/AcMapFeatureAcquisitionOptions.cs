// Stand-in for the map platform's digitizing options: what a digitized geometry may hold.
namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapFeatureAcquisitionOptions
    {
        private bool hasZ;
        private bool allowArcs;
        private bool acquireStylized;

        public void SetHasZ(bool value) => hasZ = value;

        public void SetAllowArcs(bool value) => allowArcs = value;

        public bool GetAllowArcs() => allowArcs;

        /// <summary>Whether the sketch is drawn in the style of the layer it is digitized for.</summary>
        public void SetAcquireStylized(bool value) => acquireStylized = value;

        public bool AllowPolygonInnerRings { get; set; }
    }
}
