// Stand-in for the CAD host's loop vertex: a 2D point with the bulge of the segment starting there.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BulgeVertex
    {
        public BulgeVertex(Point2d vertex, double bulge)
        {
            Vertex = vertex;
            Bulge = bulge;
        }

        public Point2d Vertex { get; set; }

        public double Bulge { get; set; }
    }
}
