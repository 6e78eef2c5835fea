// Stand-in for the map platform's digitizing options: what a digitized geometry may hold.
namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapFeatureAcquisitionOptions
    {
        private bool hasZ;
        private bool allowArcs;

        public void SetHasZ(bool value) => hasZ = value;

        public void SetAllowArcs(bool value) => allowArcs = value;

        public bool GetAllowArcs() => allowArcs;

        public bool AllowPolygonInnerRings { get; set; }
    }
}
