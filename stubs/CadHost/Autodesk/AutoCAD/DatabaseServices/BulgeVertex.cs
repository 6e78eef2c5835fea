// Stand-in for the CAD host's loop vertex: a 2D point (made with the bulge of the segment starting there).
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BulgeVertex
    {
        public BulgeVertex(Point2d vertex, double bulge)
        {
            Vertex = vertex;
        }

        public Point2d Vertex { get; set; }
    }
}
