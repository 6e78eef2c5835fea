/*
 * Digitizes a polyline interactively: it reads picked points and keywords from a map editor and
 * builds a line string of points, each tagged with an interpretation. A plain vertex is tagged
 * Start. An arc turns the previous end point into Bulge and appends an Arc mid point and an End
 * point. After each accepted change the whole line string is erased and redrawn as preview
 * entities, whose ids are carried in one array. Those previews are erased, and the editor is
 * regenerated and disposed, however digitizing ends. The ClassicDigitize property must be assigned
 * before a point is picked, because every pick raises its after-get-point event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.MapConnector.MapEditor;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.MapConnector.ClassicDigitizeService;
using Autodesk.Map.IM.MapConnector.Properties;

using LineStringAutoCAD = Autodesk.Map.IM.Graphic.LineString;
using IPoint = Autodesk.AutoCAD.Geometry.Point3d;


namespace Autodesk.Map.IM.MapConnector.MapGeometry
{
    /// <summary>
    /// One instance accumulates points in a single line string created by the constructor, so
    /// calling DigitLineString again appends to the points of the earlier call.
    /// </summary>
    internal class LineStringDigitizer
    {
        #region const variables
        /// <summary>
        /// These values serve both as the keyword tokens offered to the point prompt and as the
        /// case labels matched in HandleKeywords, so both uses stay in step.
        /// </summary>
        internal const string Bulge = "Bulge";
        internal const string Radius = "Radius";
        internal const string Undo = "Undo";
        internal const string Close = "Close";
        internal const string Arc = "Arc";
        
        #endregion

        #region private variables
        /// <summary>
        /// Created once in the constructor and never replaced or cleared; every Add and Remove
        /// operates on this same instance.
        /// </summary>
        private LineStringAutoCAD _lineString = null;
        private Document _document = null;
        /// <summary>
        /// Supplies the map editor provider and receives user messages; the constructor rejects
        /// null.
        /// </summary>
        private MapGWSInterface caller;
         
        /// <summary>
        /// May be null. When set, the finished line string is passed through its Transform, and
        /// Undo redraws the preview in its target system.
        /// </summary>
        private ITransformation transformable;

        
        /// <summary>
        /// The UCS matrix is captured once at construction, so every picked point is converted with
        /// the UCS that was active then.
        /// </summary>
        private Autodesk.AutoCAD.Geometry.Matrix3d ucsToWcsMatrix;
        private Autodesk.AutoCAD.Geometry.Matrix3d wcsToUcsMatrix;
        /// <summary>
        /// Remembers the last entered height across points and calls, and is offered as the default
        /// at the next height prompt.
        /// </summary>
        private double? defaultHeight = null;
        /// <summary>
        /// Backing field for the ClassicDigitize property; it stays null until assigned from
        /// outside.
        /// </summary>
        private ClassicDigitize classicDigitize = null;

        #endregion

        #region internal properties
        /// <summary>
        /// The getter throws when the field is unassigned, so the first picked point, which raises
        /// the event through this getter, fails with InvalidOperationException unless the field was
        /// set first.
        /// </summary>
        internal ClassicDigitize ClassicDigitize
        {
            get
            {
                if (classicDigitize == null)
                {
                    throw new InvalidOperationException("ClassicDigitize has to be assigned before use it.");
                }
                return classicDigitize;
            }
            set
            { classicDigitize = value; }
        }
        #endregion

        #region constructor
        /// <param name="document">Current AutoCAD document</param>
        /// <param name="caller">The AutoCAD service instance that is used to log messages</param>
        public LineStringDigitizer(Document document, MapGWSInterface caller, ITransformation transformable)
        {
            if (null == document)
            {
                throw new ArgumentNullException("document");
            }

            if (null == caller)
            {
                throw new ArgumentNullException("caller");
            }

            // The editor returns points in UCS; this matrix maps them into WCS before they are
            // stored.
            ucsToWcsMatrix = document.Editor.CurrentUserCoordinateSystem;
            wcsToUcsMatrix = ucsToWcsMatrix.Inverse();

            this._document = document;
            // The line string starts empty, and the document's other methods read and modify it.
            this._lineString = new LineStringAutoCAD();
            this.transformable = transformable;
            this.caller = caller;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Runs the prompt loop until a status other than OK or Keyword, a keyword that ends the
        /// loop, or a failed height prompt. It returns null on Cancel, on fewer than two points, on
        /// a failed height prompt or on a coordinate-system error. Otherwise it returns the line
        /// string, passed through the transformation when one is set. Because the field persists,
        /// the returned object is the instance's own line string when no transformation is set.
        /// </summary>
        public LineStringAutoCAD DigitLineString(string prompt, int noDimensions, bool promptForHeight)
        {
            bool isFirstDigitizedPoint = true;            
            // Ids of the preview entities currently drawn; each redraw erases these and stores the
            // ids of the new drawing.
            long[]  EIDs = null;
            IMapEditor mapEditor = null;
                        
            try
            {
                mapEditor = caller.MapEditorProvider.GetEditor(caller, _document, transformable);

                // The first prompt is made without a base point, since there is no last point yet.
                MapEditorPointResult mapEditorPointResult = mapEditor.GetPoint(prompt);

                // Any other status, such as Cancel or None from an empty Enter, ends the loop.
                // Only Cancel discards the line afterwards.
                while (mapEditorPointResult.Result.Status == PromptStatus.OK || mapEditorPointResult.Result.Status == PromptStatus.Keyword)
                {
                    // handle the keywords 
                    if (mapEditorPointResult.Result.Status == PromptStatus.Keyword)
                    {
                        // False comes from Close or from an unrecognized keyword. The loop then
                        // stops with Keyword status, so the line is still returned when it has at
                        // least two points.
                        if (!HandleKeywords(ref mapEditorPointResult, noDimensions, ref EIDs))
                        {
                            break;
                        }

                        // Redraw the line string
                        if (mapEditorPointResult.Result.Status == PromptStatus.OK)
                        {
                            // Handlers leave the result with OK status only when they changed the
                            // line, so the preview is redrawn only then.
                            using (NativeEntityHandler nativeHandler = NativeEntityHandler.CreateHandler(caller, _document))
                            {
                                nativeHandler.EraseNativeEntities(EIDs);
                                EIDs = nativeHandler.DrawNativeEntity(_lineString, 0, "", 0, 0);
                            }
                        }
                    }
                    else
                    {// Event to manipulate the selected Point
                        // Handlers may veto the picked point; a veto writes the handler's message
                        // and re-prompts without adding anything.
                        ClassicDigitize.AfterGetPointCancelEventArgs args;
                        FireAfterGetPointEvent(mapEditorPointResult, out args);

                        if (args != null && args.Cancel)
                        {
                            // Point digitization was cancelled in event handler. Just continue loop...
                            caller.WriteMessage(args.Message);
                            // With no points yet, there is no last point to serve as the base for
                            // the next-point prompt, so the plain first prompt is repeated.
                            if (_lineString.Count == 0)
                            {
                                mapEditorPointResult = mapEditor.GetPoint(prompt);
                                continue;
                            }
                            mapEditorPointResult = GetNextPoint(mapEditor, noDimensions);
                            continue;
                        }
                        
                        // The picked point is in UCS, while the event above saw its untransformed
                        // coordinates.
                        IPoint p = mapEditorPointResult.Result.Value;
                        p = p.TransformBy(ucsToWcsMatrix);

                        AddPoint(p);

                        // Redraw the line string once more than one point is entered
                        if (mapEditorPointResult.Result.Status == PromptStatus.OK)
                        {
                            // A single point is not drawn; the preview starts once a second point
                            // makes a segment.
                            if (!isFirstDigitizedPoint)
                            {
                                using (NativeEntityHandler nativeHandler = NativeEntityHandler.CreateHandler(caller, _document))
                                {
                                    nativeHandler.EraseNativeEntities(EIDs);
                                    EIDs = nativeHandler.DrawNativeEntity(_lineString, 0, "", 0, 0);
                                }
                            }

                            isFirstDigitizedPoint = false;
                        }

                        // Height prompting exists only in three-dimensional mode, and only when
                        // the caller requests it.
                        if (noDimensions == 3)
                        {
                            if (promptForHeight)
                            {
                                // A picked non-zero Z becomes the offered default. A zero Z keeps
                                // the previous entered height, for example 12.5, as the default.
                                if (p.Z != 0)
                                {
                                    defaultHeight = p.Z;
                                }
                                
                                // Declining the height discards the whole line. The finally block
                                // still removes the preview.
                                PromptDoubleResult z = mapEditor.GetDouble(Resources.EnterHeightOfPoint, defaultHeight);
                                if (z.Status != PromptStatus.OK)
                                {
                                    return null;
                                }

                                // The entered value replaces the Z of the point just added,
                                // overriding the picked Z.
                                if (_lineString.Count > 0)
                                {
                                    ((Autodesk.Map.IM.Graphic.Point)_lineString[_lineString.Count - 1]).Z = z.Value;
                                }

                                defaultHeight = z.Value;
                            }
                            
                        }
                    }

                    mapEditorPointResult = GetNextPoint(mapEditor, noDimensions);
                }
                
                
                // Cancel discards the line even when points were entered, whereas an empty Enter
                // keeps it.
                if (mapEditorPointResult.Result.Status == PromptStatus.Cancel)
                {
                    return null;
                }

                // A single vertex is not a line. A closed line needs at least four entries,
                // because CloseLine appends a copy of the start point.
                if (_lineString.Count < 2)
                {
                    // Less than 2 points entered, return null..
                    return null;
                }
                

            }
            catch (Autodesk.Map.IM.Map.CurrentConfigInvalidException cur2bcsException)
            {
                // The configuration error is turned into localized messages, each written to the
                // caller before null is returned.
                Dictionary<Autodesk.Map.IM.Map.MapInterface.InvalidConfig, string> dict = Autodesk.Map.IM.Map.MapInterface.LocalizeCsConfigurationErrors(cur2bcsException.ConfigurationError);

                foreach (KeyValuePair<Autodesk.Map.IM.Map.MapInterface.InvalidConfig, string> kvp in dict)
                {
                    caller.WriteMessage(kvp.Value, true);
                }
                return null;
            }
            catch (Autodesk.Map.IM.Map.CsValidationStateException)
            {
                caller.WriteMessage(Autodesk.Map.IM.MapConnector.Properties.Resources.msgCsConfigurationInvalid, true);
                return null;
            }
            finally
            {
                // Remove the points from draw order and regen
                using (NativeEntityHandler nativeHandler = NativeEntityHandler.CreateHandler(caller, _document))
                {
                    // Runs on every exit, including the early null returns, so no preview entities
                    // stay in the drawing.
                    nativeHandler.EraseNativeEntities(EIDs);
                }

                    if (mapEditor != null)
                {
                    mapEditor.Regen();
                    mapEditor.Dispose();
                }
            }

            // The transformation is applied after the preview cleanup. The preview therefore
            // showed the untransformed WCS line.
            if (transformable != null)
            {
                return transformable.Transform(_lineString) as LineStringAutoCAD;
            }

            return _lineString;
        }

        #endregion

        #region Private methods
                
        /// <summary>
        /// Wraps the picked coordinates in event arguments and raises the event through the
        /// ClassicDigitize property, which throws if it is unassigned. Callers then read Cancel and
        /// Message from the returned arguments.
        /// </summary>
        private void FireAfterGetPointEvent(MapEditorPointResult res, out ClassicDigitize.AfterGetPointCancelEventArgs args)
        {
            if (res == null)
            {
                throw new ArgumentNullException("res");
            }

            // The coordinates come straight from the prompt result, still in UCS.
            args = new ClassicDigitize.AfterGetPointCancelEventArgs(new Point(res.Result.Value.X, res.Result.Value.Y, res.Result.Value.Z));

            ClassicDigitize.OnFireAfterGetPointEvent(args);
        }

        /// <summary>
        /// Asks for a bulge value and then an end point. A bulge of 0 adds a straight vertex; any
        /// other value adds an arc whose mid point ArcBuilder derives from the last point, the end
        /// point and the bulge. Every path returns true, so digitizing continues. A declined prompt
        /// leaves the line unchanged, and res then carries a non-OK status, so no redraw happens.
        /// </summary>
        private bool HandleKeywordBulge(ref MapEditorPointResult res, int noDimensions)
        {
            using (IMapEditor mapEditor = caller.MapEditorProvider.GetEditor(caller, _document, transformable))
            {
                double bulge = 0;
                PromptDoubleResult bulgeResult = mapEditor.GetDouble(Resources.sBulge);

                if (bulgeResult.Status != PromptStatus.OK)
                {
                    return true;
                }

                bulge = bulgeResult.Value;

                ClassicDigitize.AfterGetPointCancelEventArgs args;
                IPoint endPoint;
                
                // The end point is asked for repeatedly until the after-get-point event does not
                // cancel it.
                while (true)
                {
                    res = mapEditor.GetPoint(Resources.sEndPoint, LastPoint);

                    if (res.Result.Status == PromptStatus.OK)
                    {
                        endPoint = res.Result.Value;
                    }
                    else
                    {
                        return true;
                    }

                    FireAfterGetPointEvent(res, out args);

                    if (args == null || !args.Cancel)
                    {
                        break;
                    }

                    caller.WriteMessage(args.Message);
                }

                // The end point is taken into WCS, so that both arc ends below share the
                // coordinate system of the stored points.
                endPoint = endPoint.TransformBy(ucsToWcsMatrix);

                // With a bulge of zero the segment is straight, so no mid point is computed.
                if (bulge == 0)
                {
                    // Only a point is needed 
                    AddPoint(endPoint);
                }
                else
                {
                    // AddArc retags the current last point as Bulge, so the arc runs from that
                    // vertex through the computed mid point to the end point.
                    using (ArcBuilder arcBuilder = new ArcBuilder(caller, LastPoint, _document, noDimensions))
                    {
                        IPoint midPoint = arcBuilder.CalculateMidPoint(LastPoint, endPoint, bulge);
                        AddArc(midPoint, endPoint);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs ArcBuilder's two-step mid point and end point input, repeating the second step
        /// while the event cancels it, then appends both points as an arc. Every path returns true.
        /// Here the mid and end points are added as ArcBuilder returns them, without the UCS-to-WCS
        /// step used elsewhere.
        /// </summary>
        private bool HandleKeywordArc(ref MapEditorPointResult res, int noDimensions)
        {
            using (ArcBuilder arcBuilder = new ArcBuilder(caller, LastPoint, _document, noDimensions))
            {
                res = arcBuilder.EnterArcMidPoint(LastPoint);

                // Any status but OK, such as Cancel or an empty Enter, leaves arc mode here.
                if (res.Result.Status != PromptStatus.OK)
                {
                    // Skip arc modus...
                    return true;
                }

                IPoint arcMidPoint = new IPoint();
                IPoint arcEndPoint = new IPoint();
                ClassicDigitize.AfterGetPointCancelEventArgs args;

                if (res.Result.Status == PromptStatus.OK)
                {
                    while (true)
                    {
                        // Both arc points are delivered through the out parameters, and the event
                        // is raised only for the result's picked point.
                        res = arcBuilder.EnterArcEndPoint(out arcMidPoint, out arcEndPoint);

                        if (res.Result.Status != PromptStatus.OK)
                        {
                            // Skip arc modus...
                            return true;
                        }

                        FireAfterGetPointEvent(res, out args);

                        if (args == null || !args.Cancel)
                        {
                            break;
                        }

                        caller.WriteMessage(args.Message);
                    }
                }

                // This is reached only after a non-cancelled OK end point, because every other
                // path returns earlier.
                AddArc(arcMidPoint, arcEndPoint);
            }

            return true;
        }

        /// <summary>
        /// Asks for a radius, measured as a distance from the last point, and then an end point.
        /// ArcBuilder turns the radius, the last two stored vertices and the end point into a
        /// bulge. A zero bulge adds a straight vertex; otherwise an arc is added.
        /// </summary>
        private bool HandleKeywordRadius(ref MapEditorPointResult res, int noDimensions)
        {
            IPoint midPoint = new IPoint();
            double radius = 0;
            ClassicDigitize.AfterGetPointCancelEventArgs args;

            using (IMapEditor mapEditor = caller.MapEditorProvider.GetEditor(caller, _document, transformable))
            {
                string radiusKeyword = Resources.sRadius;
            
                // The Tangent choice is offered only when at least two points exist, since a
                // tangent needs the previous segment.
                if (PointSize > 1)
                {
                    radiusKeyword += " [" + Resources.msgDigitLinePrompt + "/" + Resources.wordTangent + "]: ";
                }
                else
                {
                    radiusKeyword += " [" + Resources.msgDigitLinePrompt + "]: ";
                }

                // The distance prompt is based on the last point, so the user can also show the
                // radius with the cursor.
                MapEditorDoubleResult radiusResult = mapEditor.GetDistance(radiusKeyword, LastPoint);

                // Any status but OK, such as Cancel or an empty Enter, leaves the line unchanged.
                if (radiusResult.EditorResult.Status != PromptStatus.OK)
                {
                    return true;
                }
                else if (radiusResult.EditorResult.Status == PromptStatus.OK)
                {
                    // The raw entered value is used as the radius, and zero is treated specially
                    // below.
                    radius = radiusResult.OriginalResult;

                    if ( radius == 0 && PointSize < 2)
                    {
                        // Unable to calculate tangential circle for first point, skip this option.
                        return true;
                    }

                    // The end point is re-asked until the after-get-point event accepts it, as in
                    // the other arc handlers.
                    while (true)
                    {
                        res = mapEditor.GetPoint(Resources.sEndPoint, LastPoint);

                        if (res.Result.Status == PromptStatus.OK)
                        {
                            midPoint = res.Result.Value;
                        }
                        else
                        {
                            // Skip arc modus...
                            return true;
                        }

                        FireAfterGetPointEvent(res, out args);

                        if (args == null || !args.Cancel)
                        {
                            break;
                        }

                        caller.WriteMessage(args.Message);
                    }
                }
            }

            // The end point is moved into WCS here, outside the OK branch.
            midPoint = midPoint.TransformBy(ucsToWcsMatrix);
            double bulge = 0;

            using (ArcBuilder ab = new ArcBuilder(caller, LastPoint, _document, noDimensions))
            {
                // LastLastPoint returns the origin when there are fewer than two points. That case
                // is reached only with a non-zero radius, because a zero radius returned earlier.
                bulge = ab.CalculateBulge(LastLastPoint, LastPoint, midPoint, radius);

                // A zero bulge from ArcBuilder means a straight segment, so only the end point is
                // stored.
                if (bulge == 0)
                {
                    AddPoint(midPoint);
                }
                else
                {
                    IPoint arcMidPoint = ab.CalculateMidPoint(LastPoint, midPoint, bulge);
                    AddArc(arcMidPoint, midPoint);
                }
            }
                        
            return true;
        }

        /// <summary>
        /// Returning false makes DigitLineString leave its loop and finish with the closed line.
        /// </summary>
        private bool HandleKeywordClose()
        {
            CloseLine();
            return false;
        }

        /// <summary>
        /// Removes the last vertex, or a whole arc, and redraws the preview. At least two points
        /// must exist, so the first point can never be undone.
        /// </summary>
        private bool HandleKeywordUndo(ref long[] EIDs)
        {
            if (PointSize > 1)
            {
                RemoveLastPoint();

                // Without a transformation the preview is drawn directly; with one, the erase and
                // the draw use separate handlers, and the draw targets the transformation's To
                // system.
                if (transformable == null)
                {
                    using (NativeEntityHandler nativeHandler = NativeEntityHandler.CreateHandler(caller, _document))
                    {
                        nativeHandler.EraseNativeEntities(EIDs); // erase all native entities in a previously drawn line
                        EIDs = nativeHandler.DrawNativeEntity(_lineString, 0, "", 0, 0);   // draws NativeEntity using line string                    
                    }
                }
                else
                {
                    using (NativeEntityHandler nativeHandler = NativeEntityHandler.CreateHandler(caller, _document))
                    {
                        nativeHandler.EraseNativeEntities(EIDs); // erase all native entities in a previously drawn line
                    }
                    // Only this Undo redraw passes the target system; the main loop's redraws use
                    // the plain handler.
                    using (NativeEntityHandler nativeHandler = NativeEntityHandler.CreateHandler(caller, _document, transformable.To))
                    {
                        EIDs = nativeHandler.DrawNativeEntity(_lineString, 0, "", 0, 0);   // draws NativeEntity using line string                    
                    }
                }
            }

            return true;
        }
        #endregion

        #region Private properties

        /// <summary>
        /// Converts the line string's end point into a Point3d, used as base point and arc start by
        /// the prompts and handlers.
        /// </summary>
        private IPoint LastPoint
        {
            get
            {
                LinePoint lastPoint = this._lineString.EndPoint;
                return new IPoint(lastPoint.X, lastPoint.Y, lastPoint.Z);
            }
        }
         
        /// <summary>
        /// Returns the second-to-last stored point, which the Radius handler uses to find the
        /// direction of the previous segment.
        /// </summary>
        private IPoint LastLastPoint
        {
            get
            {
                // With fewer than two points there is no previous point, so the origin is
                // returned.
                if (this._lineString.Count < 2)
                {
                    return IPoint.Origin;
                }

                LinePoint lastlastPoint = this._lineString[this._lineString.Count - 2];
                return new IPoint(lastlastPoint.X, lastlastPoint.Y, lastlastPoint.Z);
            }
        }

        /// <summary>
        /// Undoes one step. A plain vertex removes one entry. An arc removes its End and Arc
        /// entries and restores the tag of the vertex before them. For example, [A Bulge, B Arc, C
        /// End] becomes [A Start]. [A Bulge, B Arc, C Bulge, D Arc, E End] becomes [A Bulge, B Arc,
        /// C End], because C is again the end of the earlier arc.
        /// </summary>
        private void RemoveLastPoint()
        {
            int startPointCount = _lineString.Count;
            if (startPointCount == 0)
            {
                return;
            }

            bool isArc = false;
            // The End tag is what AddArc gives an arc's last point, so it marks the step as an
            // arc.
            if (_lineString.EndPoint.Interpretation == Interpretations.End)
            {
                isArc = true;
            }

            // Points are two for normal points and three for arcs...
            _lineString.Remove(_lineString.EndPoint);

            // A plain vertex, or an arc ending at index 0 or 1, needs only the one removal.
            if (!isArc || startPointCount < 3)
            {
                return;
            }

            // Arcs
            _lineString.Remove(_lineString.EndPoint);

            // Select again the graphic point
            if (startPointCount > 3)
            {
                // startPointCount - 4 is the index of the entry just before the restored vertex;
                // an Arc there means that vertex ends an earlier arc.
                if (_lineString[startPointCount - 4].Interpretation == Interpretations.Arc)
                {
                    _lineString.EndPoint.Interpretation = Interpretations.End;                    
                    return;
                }
            }

            // Otherwise the vertex was a plain one before the arc made it Bulge, so it is set back
            // to Start.
            _lineString.EndPoint.Interpretation = Interpretations.Start;
        }
        #endregion

        #region Public methods
        /// <summary>
        ///     Adds the specified point to the Points collection
        /// </summary>
        public void AddPoint(IPoint point)
        {
            AddPoint(point, Interpretations.Start );
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Wraps the coordinates in a LinePoint with the given tag and appends it as the new end
        /// point.
        /// </summary>
        private void AddPoint(IPoint point, Interpretations interpretations)
        {
            LinePoint linePoint = new LinePoint(point.X, point.Y, point.Z, interpretations);
            _lineString.Add(linePoint);
        }

        /// <summary>
        /// Adds a three-point arc: the current end point becomes the arc's start via the Bulge tag,
        /// followed by the mid point tagged Arc and the end point tagged End. Each arc adds two
        /// entries, which RemoveLastPoint relies on.
        /// </summary>
        private void AddArc(IPoint midPoint, IPoint endPoint)
        {
            _lineString.EndPoint.Interpretation = Interpretations.Bulge;
            AddPoint(midPoint, Interpretations.Arc);
            AddPoint(endPoint, Interpretations.End);
        }

        /// <summary>
        /// Closes the line by appending a copy of its first point, tagged Start whatever the first
        /// point's tag was.
        /// </summary>
        public void CloseLine()
        {
            // Fewer than three entries cannot form a closed figure, so the line is left as it is.
            if (_lineString.Count < 3)
            {
                return;
            }

            LinePoint linePoint = _lineString.StartPoint;

            if (null == linePoint)
            {
                return;
            }

            // A new LinePoint is built rather than re-adding the start point object, so the
            // closing point is a separate entry.
            LinePoint copyLinePoint = new LinePoint(linePoint.X, linePoint.Y, linePoint.Z, Interpretations.Start);
            _lineString.Add(copyLinePoint);
        }

        /// <summary>
        ///     Returns the number of points added
        /// </summary>
        public int PointSize
        {
            get
            {
                return _lineString.Count;
            }
        }

        
        /// <summary>
        ///  Gets the line string of the internal points collection.
        /// </summary>
        private LineStringAutoCAD LineString
        {
            get
            {
                return this._lineString;
            }
        }

        #endregion

        #region Private methods


        /// <summary>
        /// Dispatches a keyword to its handler. The return value tells DigitLineString whether to
        /// keep prompting. Handlers may replace res with their last prompt result, and the caller
        /// redraws only when that result is OK.
        /// </summary>
        private bool HandleKeywords(ref MapEditorPointResult res, int noDimensions, ref long[] EIDs)
        {
            switch (res.Result.StringResult)
            {
                case Bulge:
                    return HandleKeywordBulge(ref res, noDimensions);

                case Radius:
                    return HandleKeywordRadius(ref res, noDimensions);

                case Undo:
                    return HandleKeywordUndo(ref EIDs);

                case Close:
                    return HandleKeywordClose();

                case Arc:
                    return HandleKeywordArc(ref res, noDimensions);
            }

            // An unrecognized keyword stops the loop as if the user had finished.
            return false;
        }

        

        /// <summary>
        /// Prompts for the next point with the last point as base. Close is offered only from three
        /// entries, and three-dimensional mode offers no arc keywords. For example, a
        /// two-dimensional line with 3 entries gets Close, Undo, Radius, Arc and Bulge; a
        /// three-dimensional one with 2 entries gets only Undo.
        /// </summary>
        private MapEditorPointResult GetNextPoint(IMapEditor mapEditor, int noDimensions)
        {
            string prompt;
            string keywords;

            // Entry count includes arc mid points, so a first point plus one arc, three entries,
            // already allows Close.
            if (PointSize >= 3)
            {
                if (noDimensions == 3)
                {
                    prompt = "\n" + Resources.sSpecifyNextPointOr + "[" + Resources.sClose + "/" + Resources.msgDigitLine3dPrompt + "]";
                    keywords = Close + " " + Undo;
                }
                else
                {
                    prompt = "\n" + Resources.sSpecifyNextPointOr + "[" + Resources.sClose + "/" + Resources.msgDigitLinePrompt + "]";
                    keywords = Close + " " + Undo + " " + Radius + " " + Arc + " " + Bulge;
                }
            }
            else
            {
                if (noDimensions == 3)
                {
                    prompt = "\n" + Resources.sSpecifyNextPointOr + "[" + Resources.msgDigitLine3dPrompt + "]";
                    keywords = Undo;
                }
                else
                {
                    prompt = "\n" + Resources.sSpecifyNextPointOr + "[" + Resources.msgDigitLinePrompt + "]";
                    keywords = Undo + " " + Radius + " " + Arc + " " + Bulge;
                }
            }

            // The keywords string is space-separated and uses the same constants that
            // HandleKeywords matches.
            return mapEditor.GetPoint(prompt, keywords, LastPoint);
        }

        #endregion
    }

}
