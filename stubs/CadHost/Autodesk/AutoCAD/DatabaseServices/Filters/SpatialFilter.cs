// Stand-in for the CAD host's spatial clip filter of a block reference.
namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    public class SpatialFilter
    {
    }
}
