// Stand-in for the CAD host's multi-polygon loop: an in-memory list of bulge vertices.
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class MPolygonLoop : Collection<BulgeVertex>
    {
    }
}
