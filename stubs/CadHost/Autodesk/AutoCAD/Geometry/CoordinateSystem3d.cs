// Stand-in for the CAD host's coordinate system: its X axis.
namespace Autodesk.AutoCAD.Geometry
{
    public struct CoordinateSystem3d
    {
        public CoordinateSystem3d(Vector3d xAxis)
        {
            Xaxis = xAxis;
        }

        public Vector3d Xaxis { get; }
    }
}
