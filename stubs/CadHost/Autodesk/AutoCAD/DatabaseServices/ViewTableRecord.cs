// Stand-in for the CAD host's view record: the centre and size of a view.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>The view looks down the Z axis at the origin, untwisted, until set.</summary>
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;

        public Point3d Target { get; set; }

        public double ViewTwist { get; set; }

        public void SetViewDirection(OrthographicView view)
        {
            switch (view)
            {
                case OrthographicView.BottomView: ViewDirection = new Vector3d(0, 0, -1); break;
                case OrthographicView.FrontView: ViewDirection = new Vector3d(0, -1, 0); break;
                case OrthographicView.BackView: ViewDirection = new Vector3d(0, 1, 0); break;
                case OrthographicView.LeftView: ViewDirection = new Vector3d(-1, 0, 0); break;
                case OrthographicView.RightView: ViewDirection = new Vector3d(1, 0, 0); break;
                default: ViewDirection = Vector3d.ZAxis; break;
            }
        }
    }
}
