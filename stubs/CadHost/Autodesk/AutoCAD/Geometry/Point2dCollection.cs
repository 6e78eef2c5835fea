// Stand-in for the CAD host's 2D point list: an in-memory list of points.
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.Geometry
{
    public class Point2dCollection : Collection<Point2d>
    {
    }
}
