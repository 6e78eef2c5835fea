// Stand-in for the CAD host's spatial clip filter of a block reference: its clip boundary.
namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public class SpatialFilter : DBObject
    {
        public SpatialFilterDefinition Definition { get; set; }
    }
}
