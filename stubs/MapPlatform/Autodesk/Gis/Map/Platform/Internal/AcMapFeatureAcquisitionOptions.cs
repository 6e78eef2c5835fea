// Stand-in for the map platform's digitizing options: what a digitized geometry may hold.
namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapFeatureAcquisitionOptions
    {
        private bool allowArcs;

        public void SetHasZ(bool value)
        {
        }

        public void SetAllowArcs(bool value) => allowArcs = value;

        public bool GetAllowArcs() => allowArcs;

        /// <summary>Whether the sketch is drawn in the style of the layer it is digitized for.</summary>
        public void SetAcquireStylized(bool value)
        {
        }

        public bool AllowPolygonInnerRings { get; set; }
    }
}
