using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.MapConnector.MapEditor;
using Autodesk.Map.IM.MapConnector.Properties;

namespace Autodesk.Map.IM.MapConnector.MapGeometry
{
    /// <summary>
    /// Builds an arc of a digitized line from the line's last point: asks for a second point of the arc and its end
    /// point, or works out the arc's middle point and bulge from given values. Points come and go in world coordinates
    /// (the editor's answers are turned from the user coordinate system); in 2D each point gets the start point's height.
    /// A bulge is the tangent of a quarter of the arc's angle, positive for a counterclockwise arc.
    /// </summary>
    internal class ArcBuilder : IDisposable
    {
        private readonly Point3d startPoint;
        private readonly int noDimensions;
        private readonly Matrix3d ucsToWcsMatrix;
        private IMapEditor mapEditor;
        private Point3d secondPoint;

        public ArcBuilder(MapGWSInterface caller, Point3d startPoint, Document document, int noDimensions, ITransformation transformation = null)
        {
            this.startPoint = startPoint;
            this.noDimensions = noDimensions;
            ucsToWcsMatrix = document.Editor.CurrentUserCoordinateSystem;
            mapEditor = caller.MapEditorProvider.GetEditor(caller, document, transformation);
        }

        /// <summary>Asks for a second point of the arc, rubber-banded from the last point.</summary>
        public MapEditorPointResult EnterArcMidPoint(Point3d lastPoint)
        {
            MapEditorPointResult result = mapEditor.GetPoint(Resources.sSecondPointOfArc, lastPoint);
            if (result.Result.Status == PromptStatus.OK)
            {
                secondPoint = ToWorld(result.Result.Value);
            }
            return result;
        }

        /// <summary>Asks for the arc's end point; gives the second point entered before and the end point.</summary>
        public MapEditorPointResult EnterArcEndPoint(out Point3d midPoint, out Point3d endPoint)
        {
            MapEditorPointResult result = mapEditor.GetPoint(Resources.sEndPoint, secondPoint);
            midPoint = secondPoint;
            endPoint = result.Result.Status == PromptStatus.OK ? ToWorld(result.Result.Value) : new Point3d();
            return result;
        }

        /// <summary>The point halfway along the arc from the start to the end point with the bulge.</summary>
        public Point3d CalculateMidPoint(Point3d arcStart, Point3d arcEnd, double bulge)
        {
            double dx = arcEnd.X - arcStart.X, dy = arcEnd.Y - arcStart.Y;
            // The arc's height over the chord is bulge times half the chord; a counterclockwise arc lies to the right of
            // the chord's direction.
            double sagittaPerChord = bulge / 2.0;
            return new Point3d((arcStart.X + arcEnd.X) / 2.0 + sagittaPerChord * dy,
                               (arcStart.Y + arcEnd.Y) / 2.0 - sagittaPerChord * dx,
                               noDimensions == 3 ? (arcStart.Z + arcEnd.Z) / 2.0 : startPoint.Z);
        }

        /// <summary>
        /// The bulge of the arc from <paramref name="arcStart"/> to <paramref name="arcEnd"/>: with a radius of 0 the arc
        /// that goes on tangent to the segment from <paramref name="previous"/>; else the shorter arc of that radius,
        /// counterclockwise for a positive radius, clockwise for a negative one. 0 when there is no such arc.
        /// </summary>
        public double CalculateBulge(Point3d previous, Point3d arcStart, Point3d arcEnd, double radius)
        {
            double chordX = arcEnd.X - arcStart.X, chordY = arcEnd.Y - arcStart.Y;
            double halfChord = Math.Sqrt(chordX * chordX + chordY * chordY) / 2.0;
            if (halfChord == 0.0)
            {
                return 0.0;
            }
            if (radius == 0.0)
            {
                double tangentX = arcStart.X - previous.X, tangentY = arcStart.Y - previous.Y;
                if (tangentX == 0.0 && tangentY == 0.0)
                {
                    return 0.0;
                }
                // The arc turns by twice the angle between the tangent and the chord.
                double angle = Math.Atan2(tangentX * chordY - tangentY * chordX, tangentX * chordX + tangentY * chordY);
                return Math.Tan(angle / 2.0);
            }
            if (halfChord > Math.Abs(radius))
            {
                return 0.0;
            }
            double bulge = Math.Tan(Math.Asin(halfChord / Math.Abs(radius)) / 2.0);
            return radius > 0 ? bulge : -bulge;
        }

        private Point3d ToWorld(Point3d point)
        {
            point = point.TransformBy(ucsToWcsMatrix);
            return noDimensions == 3 ? point : new Point3d(point.X, point.Y, startPoint.Z);
        }

        public void Dispose()
        {
            if (mapEditor != null)
            {
                mapEditor.Dispose();
                mapEditor = null;
            }
        }
    }
}
