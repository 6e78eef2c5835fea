/*
 * Builds a map line string point by point with AutoCAD jigs. DigitizeLine takes the first point
 * with a plain point prompt, then loops: each accepted drag appends the jig's last vertex, and
 * keywords can undo the last point, close the line or add an arc. After most changes the whole
 * line string is redrawn as native entities, whose handles replace the previous ones. The loop
 * ends on any status other than OK or Other, and the finally block erases the last drawn entities.
 * The single LineString instance is filled in place and returned with the final status.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.Graphic;
using LinePoint = Autodesk.Map.IM.Graphic.LinePoint;
using Autodesk.Map.IM.MapConnector.MapGeometry;
using IMPoint = Autodesk.Map.IM.Graphic.Point;
using PolyLine = Autodesk.AutoCAD.DatabaseServices.Polyline;

using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.MapConnector.MapEditor;

namespace Autodesk.Map.IM.MapConnector.JigDigitizeService
{
    ///<summary>
    /// Handles the drawing of a line using an AutoCAD Jig
    ///</summary>
    ///<remarks>The previous mechanism made use of an interactive editor by
    /// making use of  PromptPointOptions etc.
    /// The new mechanism under cursor uses the AutoCAD Jig structure and the
    /// user interaction is also different. We have not been able to make the previous
    /// climb-on direct functionality working within the Jig. All creations and
    /// modifications need to be done with keywords.</remarks>
    internal class JigLineStringDigitizer
    {
        /// <summary>
        /// Shared by every helper below and not reset between calls, so one instance digitizes one
        /// line.
        /// </summary>
        private readonly LineString lineString;
        private readonly MapGWSInterface mapInterface;
        
        /// <summary>
        /// Holds the transformation that needs to be used for transforming a feature before we can
        /// draw it
        /// </summary>
        private ITransformation transformation;

        public JigLineStringDigitizer(MapGWSInterface mapInterface)
        {
            this.mapInterface = mapInterface;
            lineString = new LineString();
        }

        /// <summary>
        /// Digitizes a line
        /// </summary>
        public MapPromptLineStringResult DigitizeLine(string prompt, int noDimensions,  
            ITransformation transformation)
        {
            // The loop ends with None when the user finishes the line (an empty answer or Close):
            // that is reported as OK; other outcomes map by name.
            var mapStatus = MapPromptStatus.OK;
            this.transformation = transformation;
            // Handles of the preview entities drawn last; null until the first redraw, and passed
            // to EraseNativeEntities before each redraw and again in the finally block.
            long[] jigEntityHandles = null;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The document stays locked for the whole digitizing session, including every jig
            // drag.
            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                var ed = doc.Editor;
                
                //Get first point manually as a base point
                var firstPoint = ed.GetPoint(prompt);
                var status = firstPoint.Status;
                if (status != PromptStatus.OK)
                {
                    // Statuses are mapped by name, so Enum.Parse needs a MapPromptStatus member
                    // with the same name as the PromptStatus; the returned line string has no
                    // points yet.
                    return new MapPromptLineStringResult((MapPromptStatus)Enum.Parse(typeof(MapPromptStatus), status.ToString()), lineString);
                }
                AddPoint(firstPoint.Value);

                PointJig pointJig = null;    
                try
                {
                    while (true)
                    {
                        // Only OK and Other keep the loop going; None, Cancel or any other status
                        // falls through to the break.
                        if (status == PromptStatus.OK || status == PromptStatus.Other)
                        {
                            if (status == PromptStatus.OK)
                            {
                                // After an accepted point or a keyword, a fresh jig starts at the
                                // current last point.
                                pointJig = new PointJig(prompt, LastPoint);
                            }
                            else
                            {
                                // Other rebuilds the jig from the last point while carrying over
                                // the previous jig's AlignedDimensionValueChanged and
                                // AngularDimensionValueChanged values; with no previous jig the
                                // result is Failed, and the finally block still erases the
                                // preview.
                                if (pointJig == null)
                                    return new MapPromptLineStringResult(MapPromptStatus.Failed, null);
                                pointJig = new PointJig(prompt, LastPoint,
                                                        pointJig.AlignedDimensionValueChanged,
                                                        pointJig.AngularDimensionValueChanged);
                            }
                            // Arc, Undo and Close are offered only once the line has at least
                            // three points; with fewer points the jig keeps its own keyword
                            // setting.
                            if (lineString.Count > 2)
                                pointJig.Keywords = PointJig.PointJigKeywords.Arc |
                                                    PointJig.PointJigKeywords.Undo | PointJig.PointJigKeywords.Close;

                            var res = ed.Drag(pointJig);
                            status = res.Status;
                            if (res.Status == PromptStatus.OK)
                            {
                                //Gets the second point
                                PolyLine jigPolyLine = pointJig.Polyline;
                                // A jig polyline with a single vertex adds nothing, though the
                                // line is still redrawn.
                                if (jigPolyLine.NumberOfVertices > 1)
                                {
                                    var jigPoint = jigPolyLine.GetPoint3dAt(jigPolyLine.NumberOfVertices - 1);
                                    AddPoint(jigPoint);
                                }

                                using (NativeEntityHandler nativeEntityHandler = NativeEntityHandler.CreateHandler(mapInterface,
                                                                                                                     mapInterface.Document, null))
                                {
                                    // The old preview is erased before the new one is drawn, so
                                    // only one copy of the line is shown at a time.
                                    nativeEntityHandler.EraseNativeEntities(jigEntityHandles);
                                    jigEntityHandles = nativeEntityHandler.DrawNativeEntity(lineString, 0, string.Empty, 0, 0);
                                }
                                continue;
                            }
                            if (res.Status == PromptStatus.Keyword)
                            {
                                // Undo and Arc return OK and lead to a redraw; Close and unknown
                                // keywords return None, and the continue takes the loop straight
                                // to its break without a redraw.
                                status = HandleKeywords(res, noDimensions);
                                if (status != PromptStatus.OK)
                                    continue;
                                using (NativeEntityHandler nativeEntityHandler = NativeEntityHandler.CreateHandler(mapInterface,
                                                                                                                   mapInterface.Document, null))
                                {
                                    nativeEntityHandler.EraseNativeEntities(jigEntityHandles);
                                    jigEntityHandles = nativeEntityHandler.DrawNativeEntity(lineString, 0, string.Empty, 0, 0);
                                }
                                continue;
                            }
                            // Other restarts the loop without adding a point, which rebuilds the
                            // jig in the branch above.
                            if (res.Status == PromptStatus.Other)
                                continue;
                        }
                        break;
                    }
                    mapStatus = status == PromptStatus.None ? MapPromptStatus.OK : (MapPromptStatus)Enum.Parse(typeof(MapPromptStatus), status.ToString());
                }
                finally
                {
                    // Runs on every exit from the loop, including the Failed return and
                    // exceptions, so the last preview is erased before the call ends.
                    using (NativeEntityHandler nativeEntityHandler = NativeEntityHandler.CreateHandler(mapInterface,
                                                                                                           mapInterface.Document, null))
                    {
                        nativeEntityHandler.EraseNativeEntities(jigEntityHandles);
                    }
                }
            }

            
            // The line string is returned even with a non-OK status, so the status decides whether
            // it is usable.
            return new MapPromptLineStringResult(mapStatus, lineString);
        }

        /// <summary>
        /// Keyword names are matched exactly and case-sensitively; anything else returns None,
        /// which ends the digitizing loop.
        /// </summary>
        private PromptStatus HandleKeywords(PromptResult res, int noDimensions)
        {
            switch (res.StringResult)
            {
                case "Undo":
                    return HandleKeywordUndo();
                case "Close":
                    return HandleKeywordClose();
                case "Arc":
                    return HandleKeywordArc(res, noDimensions);
            }
            return PromptStatus.None;
        }

        /// <summary>
        /// The last remaining point is not removed, so the line keeps its base point; the result is
        /// OK so the line is redrawn.
        /// </summary>
        private PromptStatus HandleKeywordUndo()
        {
            if (PointSize > 1)
            {
                RemoveLastPoint();
            }
            return PromptStatus.OK;
        }

        /// <summary>
        /// Counts points, so an arc adds two to it.
        /// </summary>
        public int PointSize
        {
            get { return lineString.Count; }
        }

        /// <summary>
        /// An arc end takes its mid point with it, since AddArc adds the two together; current is
        /// the count before removal, so current - 4 indexes the point just before the new end.
        /// </summary>
        private void RemoveLastPoint()
        {
            int current = lineString.Count;
            if (current == 0)
                return;

            bool isArc = false;
            if (lineString.EndPoint.Interpretation == Interpretations.ArcEnd)
            {
                isArc = true;
            }
            lineString.Remove(lineString.EndPoint);

            // Example: A(ArcNext), M1(ArcMid), B(ArcNext), M2(ArcMid), E(ArcEnd) has current 5; E
            // and M2 go, index 1 is M1, so B becomes ArcEnd again. With A(ArcNext), M(ArcMid),
            // E(ArcEnd), current is 3 and A is reset to None.
            if (isArc && current >= 3)
            {
                lineString.Remove(lineString.EndPoint);
                // we have to determine which interpretation the current last point needs.
                if (current > 3 && lineString[current - 4].Interpretation == Interpretations.ArcMid)
                {
                    lineString.EndPoint.Interpretation = Interpretations.ArcEnd;
                }
                else
                {
                    lineString.EndPoint.Interpretation = Interpretations.None;
                }
            }
        }

        private PromptStatus HandleKeywordClose()
        {
            CloseLine();
            return PromptStatus.None;
        }

        /// <summary>
        /// Needs at least three points; the closing point is a copy of the start point with no
        /// interpretation, and it is not redrawn because Close ends the loop.
        /// </summary>
        private void CloseLine()
        {
            if (lineString.Count < 3)
                return;
            var startPoint = lineString.StartPoint;
            if (startPoint == null)
                return;
            var p = new LinePoint(startPoint.X, startPoint.Y, startPoint.Z, Interpretations.None);
            lineString.Add(p);
        }

        /// <summary>
        /// The incoming keyword result is only reused as a variable; the mid point prompt starts at
        /// the last point, and the end point prompt returns both arc points.
        /// </summary>
        private PromptStatus HandleKeywordArc(PromptResult res, int noDimensions)
        {
            using (ArcBuilder arcBuilder = new ArcBuilder(mapInterface, LastPoint, mapInterface.Document, noDimensions, null))
            {
                res = arcBuilder.EnterArcMidPoint(LastPoint).Result;
                // No point at either arc prompt returns OK, so drawing goes on without an arc.
                if (res.Status != PromptStatus.OK)
                {
                    return PromptStatus.OK;
                }
                var arcMidPoint = new Point3d();
                var arcEndPoint = new Point3d();
                if (res.Status == PromptStatus.OK)
                {
                    res = arcBuilder.EnterArcEndPoint(out arcMidPoint, out arcEndPoint).Result;
                    if (res.Status != PromptStatus.OK)
                    {
                        return PromptStatus.OK;
                    }
                }
                // Both prompts gave OK here, so both points come from the end-point prompt.
                AddArc(arcMidPoint, arcEndPoint);
            }
            return PromptStatus.OK;
        }

        /// <summary>
        /// Assumes the line string has a point; DigitizeLine adds the first point before any jig or
        /// arc reads it.
        /// </summary>
        private Point3d LastPoint
        {
            get
            {
                var endPoint = lineString.EndPoint;
                return new Point3d(endPoint.X, endPoint.Y, endPoint.Z);
            }
        }

        private void AddPoint(Point3d point)
        {
            AddPoint(point, Interpretations.None);
        }

        private void AddPoint(Point3d point, Interpretations interpretations)
        {
            var p = new LinePoint(point.X, point.Y, point.Z, interpretations);
            lineString.Add(p);
        }

        /// <summary>
        /// The current end becomes ArcNext, so an arc is stored as three consecutive points
        /// ArcNext, ArcMid, ArcEnd, the layout RemoveLastPoint depends on.
        /// </summary>
        private void AddArc(Point3d midPoint, Point3d endPoint)
        {
            lineString.EndPoint.Interpretation = Interpretations.ArcNext;
            AddPoint(midPoint, Interpretations.ArcMid);
            AddPoint(endPoint, Interpretations.ArcEnd);
        }
    }
}
