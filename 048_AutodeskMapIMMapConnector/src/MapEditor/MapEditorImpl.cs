using System;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.MapConnector.Properties;
using JetBrains.Annotations;


using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;


namespace Autodesk.Map.IM.MapConnector.MapEditor
{
    /// <summary>
    /// Proxy for retrieving user input from the command line like selection and so on
    /// </summary>
    internal class MapEditorImpl : CsAware, IMapEditor
    {
        /// <summary>
        /// The used editor
        /// </summary>
        private Editor editor;


        /// <summary>
        /// UCS to WCS input
        /// </summary>
        private Matrix3d ucsToWcsMatrix;
        /// <summary>
        /// WCS to UCS input
        /// </summary>
        private Matrix3d wcsToUcsMatrix;


        /// <summary>
        /// Creates a new instance of the map editor
        /// </summary>
        /// <param name="caller">the object that called this object "my boss"</param>
        /// <param name="document">the document the editor is for</param>
        /// <param name="transformable">the transformable to transform the coordinates</param>
        public MapEditorImpl(MapGWSInterface caller, Autodesk.AutoCAD.ApplicationServices.Document document,
                                                    ITransformation transformable)
            : base(caller, transformable)
        {
            // save the data
            editor = document.Editor;
            // The UCS is read once here, so a UCS change made later in the drawing is not seen by
            // this instance until a new one is created.
            ucsToWcsMatrix = editor.CurrentUserCoordinateSystem;
            wcsToUcsMatrix = ucsToWcsMatrix.Inverse();
        }


        #region interface realization


        /// <summary>
        /// Retrieves a point from the user. The point will be transformed in the source coord system defined 
        /// within the transformable for this viewport. When the user selects nothing the result will have
        /// the status <see cref="Autodesk.AutoCAD.EditorInput.PromptResult.Status.Cancel"/>. InvalidGwsPoint
        /// will remain unchanged compared to the last retrieved point value.
        /// In contrast to the method in Editor, this method will not marshal the command calls to the main thread.
        /// Since the parameter message is cleared and set to an empty message automatically.
        /// </summary>
        /// <param name="message">the message to show to the user</param>
        /// <returns>the point result</returns>
        public MapEditorPointResult GetPoint(string message)
        {
            // pass the call to the editor
            PromptPointOptions promptFromPointOptions = new PromptPointOptions(message);
            // AllowNone lets the user confirm with an empty input instead of picking, which
            // produces a None status rather than an error.
            promptFromPointOptions.AllowNone = true;

            // Editor returns UCS values; the matrix lets TransformResult bring the picked point
            // back to WCS, the system callers pass base points in.
            return TransformResult(editor.GetPoint(promptFromPointOptions), ucsToWcsMatrix);
        }

        /// <summary>
        /// Retrieves a point from the user. The point will be transformed in the source coord system defined 
        /// within the transformable for this viewport. When the user selects nothing the result will have
        /// the status <see cref="Autodesk.AutoCAD.EditorInput.PromptResult.Status.Cancel"/>. InvalidGwsPoint
        /// will remain unchanged compared to the last retrieved point value.
        /// In contrast to the method in Editor, this method will not marshal the command calls to the main thread.
        /// Since the parameter message is cleared and set to an empty message automatically.
        /// </summary>
        /// <param name="message">the message to show to the user</param>
        /// <param name="basePoint">the base point of the rubber band line</param>
        /// <returns>the point result</returns>
        public MapEditorPointResult GetPoint(string message, Point3d basePoint)
        {
            // pass the call to the editor
            PromptPointOptions promptFromPointOptions = new PromptPointOptions(message);
            promptFromPointOptions.AllowNone = true;
            promptFromPointOptions.UseBasePoint = true;

            // transform the base point
            // base point is passed in WCS but must be transformed to UCS
            basePoint = basePoint.TransformBy(wcsToUcsMatrix);
            // The editor expects the rubber band base point in UCS, so it has to be converted
            // before it is assigned.
            promptFromPointOptions.BasePoint = basePoint;

            return TransformResult(editor.GetPoint(promptFromPointOptions), ucsToWcsMatrix);
        }

        /// <summary>
        /// Retrieves a point from the user
        /// In contrast to the method in Editor, this method will not marshal the command calls to the main thread.
        /// Since the parameter message is cleared and set to an empty message automatically.
        /// </summary>
        /// <param name="messageAndKeywords">the message and the keywords to show to the user</param>
        /// <param name="globalKeywords">the global keywords</param>
        /// <param name="basePoint">the base point of the rubber band line</param>
        /// <returns>the point result</returns>
        public MapEditorPointResult GetPoint(string messageAndKeywords, string globalKeywords, Point3d basePoint)
        {
            // pass the call to the editor
            PromptPointOptions promptFromPointOptions = new PromptPointOptions(messageAndKeywords, globalKeywords);
            promptFromPointOptions.AllowNone = true;
            promptFromPointOptions.UseBasePoint = true;

            // transform the base point
            // base point is passed in WCS but must be transformed to UCS
            basePoint = basePoint.TransformBy(wcsToUcsMatrix);
            promptFromPointOptions.BasePoint = basePoint;

            return TransformResult(editor.GetPoint(promptFromPointOptions), ucsToWcsMatrix);
        }


        /// <summary>
        /// Retrieves a corner point from the user
        /// In contrast to the method in Editor ,this method will not marshal the command calls to the main thread.
        /// Since the parameter message is cleared and set to an empty message automatically.
        /// </summary>
        /// <param name="message">the message to show to the user</param>
        /// <param name="basePoint">the corner opposite of the corner the user should input, this allows the method to
        ///                         draw a box (in contrast to a rectangle, since the z coordinates are equal)</param>
        /// <returns>the point result</returns>
        public MapEditorPointResult GetCorner(string message, Point3d basePoint)
        {
            // pass the call to the editor
            // transform the base point
            // base point is passed in WCS but must be transformed to UCS
            basePoint = basePoint.TransformBy(wcsToUcsMatrix);
            // The corner options take the base point at construction, so the WCS to UCS conversion
            // has to happen before the options object is built.
            PromptCornerOptions promptCornerOptions = new PromptCornerOptions(message, basePoint);
            promptCornerOptions.AllowNone = true;

            return TransformResult(editor.GetCorner(promptCornerOptions), ucsToWcsMatrix);
        }

        /// <summary>
        /// Retrieves the distance the user has given in
        /// In contrast to the method in Editor, this method will not marshal the command calls to the main thread.
        /// Since the parameter message is cleared and set to an empty message automatically.
        /// </summary>
        /// <param name="message">the message to show to the user</param>
        /// <param name="basePoint">the point where the rubber band line (when the user drags the mouse the rubber band line goes from
        ///                         the base point to the current position)</param>
        /// <returns>the input result</returns>
        public MapEditorDoubleResult GetDistance(string message, Point3d basePoint)
        {
            // A null default means the distance prompt is shown without a default value.
            return GetDistance(message, basePoint, null);
        }


        /// <summary>
        /// Retrieves the distance the user has given in
        /// In contrast to the method in Editor, this method will not marshal the command calls to the main thread.
        /// Since the parameter message is cleared and set to an empty message automatically.
        /// </summary>
        /// <param name="message">the message to show to the user</param>
        /// <param name="basePoint">the point where the rubber band line (when the user drags the mouse the rubber band line goes from
        ///                         the base point to the current position)</param>
        /// <returns>the input result</returns>
        public MapEditorDoubleResult GetDistance(string message, Point3d basePoint, double? defaultValue)
        {
            // default initialise
            // the old and new distance
            double transformedDistance = 0.0;
            double distance = 0.0;
            // the input result
            PromptResult result = null;

            // is the GWS transformable valid?
            if (null != transformable && transformable.IsTransformationNeeded)
            {
                // With a transformation in place the distance is built from a picked point rather
                // than from the distance prompt, so the user always picks a second point and the
                // default value is not offered.
                MapEditorPointResult pointResult = GetPoint(message, basePoint);
                PromptPointResult promptResult = pointResult.Result;
                result = promptResult;


                // was the input successful and is the transformed point valid?
                if (PromptStatus.OK == result.Status && pointResult.TransformedValid)
                {
                    // The base point is taken as given in WCS and only its X and Y are used, so
                    // the distance is planar and Z is ignored.
                    Coordinate transformedFromPoint = new Coordinate(basePoint.X, basePoint.Y);

                    // transform the to point again (from source sys to display for the distance computation later on)
                    Point3d res = promptResult.Value;
                    Coordinate toPoint = new Coordinate(res.X, res.Y);
                    // compute the old distance, the geometry in MapGuide hasn't changed yet
                    // so the distance is the distance between the ggraphic system values
                    distance = transformedFromPoint.CalculateDistance(toPoint);

                    // transform the base point
                    transformedFromPoint = transformable.Transform(transformedFromPoint);

                    // build a temporary new point with none z values to compute the distance 
                    // (one position), since both points are already (to coord sys)
                    Point3d point = pointResult.Transformed;
                    // Both coordinates come from the transformed point, which is already in the
                    // target system, so only the base point still has to be transformed.
                    Coordinate transformedToPoint = new Coordinate(point.X, pointResult.Transformed.Y);

                    // at least calculate the new distance
                    transformedDistance = transformedFromPoint.CalculateDistance(transformedToPoint);
                } // no else case here, since we will always returns the result!
            }
            else
            {
                // transform the base point
                // base point is passed in WCS but must be transformed to UCS
                basePoint = basePoint.TransformBy(wcsToUcsMatrix);

                PromptDistanceOptions promptDistanceOptions = new PromptDistanceOptions(message);
                promptDistanceOptions.UseBasePoint = true;
                promptDistanceOptions.BasePoint = basePoint;
                promptDistanceOptions.AllowNone = true;
                // is a default distance given?
                if (defaultValue != null)
                {
                    promptDistanceOptions.DefaultValue = (double)defaultValue;
                }
                PromptDoubleResult promptDoubleResult = editor.GetDistance(promptDistanceOptions);

                // the computed distances are distances of the parent coord system
                // the store distances for later computation are still the same
                if (PromptStatus.OK == promptDoubleResult.Status)
                {
                    // save the double result
                    distance = promptDoubleResult.Value;
                    // distances don't have to be transformed
                    transformedDistance = distance;
                }

                result = promptDoubleResult;
            }

            // When the prompt did not succeed both distances stay 0.0; callers have to check the
            // status of the result rather than the values.
            return new MapEditorDoubleResult(result, distance, transformedDistance);
        }


        /// <summary>
        /// Retrieves an double value from the user
        /// In contrast to the method in Editor , this method will not marshal the command calls to the main thread.
        /// Since the parameter message is cleared and set to an empty message automatically.
        /// </summary>
        /// <param name="message">the message to show to the user</param>
        /// <returns>the input result</returns>
        public PromptDoubleResult GetDouble(string message)
        {
            return editor.GetDouble(message);
        }


        /// <summary>
        /// Retrieves an double value from the user
        /// In contrast to the method in Editor , this method will not marshal the command calls to the main thread.
        /// Since the parameter message is cleared and set to an empty message automatically.
        /// </summary>
        /// <param name="message">the message to show to the user</param>
        /// <returns>the input result</returns>
        public PromptDoubleResult GetDouble(string message, double? defaultValue)
        {
            // create and prepare the options
            PromptDoubleOptions promptDoubleOptions = new PromptDoubleOptions(message);
            // is a default distance given?
            if (defaultValue != null)
            {
                promptDoubleOptions.DefaultValue = (double)defaultValue;
            }

            // get the input
            PromptDoubleResult res = editor.GetDouble(promptDoubleOptions);
            // Input whose magnitude exceeds this bound is rejected and the prompt is shown again;
            // there is no retry limit, so the loop only ends once the user gives a value inside
            // the range.
            double baseValue = 7.922816251426433759354395033E+28;
            // A cancelled or empty prompt leaves Value inside the range, so such a result ends the
            // loop and is returned as it is.
            while (res.Value > baseValue || res.Value < (-1) * baseValue)
            {
                res = editor.GetDouble(promptDoubleOptions);
            }

            return res;
        }


        /// <summary>
        /// Retrieves an angle from the user.
        /// </summary>
        /// <param name="message">a message to display</param>
        /// <param name="basePoint">the base point the user will use as a start point when specifying the angle
        ///                         to specify that angle a rubber band line will be draw to that base point</param>
        /// <param name="defaultValue">the calculated value (relative to the base point and the transformed angle to 0,0 (the coordinate system origin)</param>
        /// <returns>the prompt result</returns>
        public PromptDoubleResult GetAngle(string message, Point3d basePoint, MeasuringUnitOptions.MeasuringUnitDoubleOption defaultValue)
        {
            PromptAngleOptions promptAngleOptions = new PromptAngleOptions(message);
            // transform the base point
            // base point is passed in WCS but must be transformed to UCS
            basePoint = basePoint.TransformBy(wcsToUcsMatrix);
            promptAngleOptions.BasePoint = basePoint;
            promptAngleOptions.UseBasePoint = true;
            // none angle base since in that case the angle is 0 if not base version the angle is
            // relative to the east of the coordinate system
            promptAngleOptions.UseAngleBase = false;

            promptAngleOptions.AllowNone = true;

            // is a default angle given?
            if (defaultValue != null && null != defaultValue.MeasuringValue)
            {
                // datum angle is DEG 90 (+90) since the datum in MapGuide is  2*Pi and not 1.5Pi!
                double cValue = Conversion.FromUnitToUnit((double)defaultValue.MeasuringValue, defaultValue.MeasuringUnit, MeasuringUnit.AU_DegreesDecimal);
                // The value from Conversion is in decimal degrees; the 90 degree offset is added in
                // degrees and the sum is converted to radians, which the prompt expects.
                promptAngleOptions.DefaultValue = (cValue + 90.0) *(Math.PI/180);
                promptAngleOptions.UseDefaultValue = true;
            }

            return editor.GetAngle(promptAngleOptions);
        }


        /// <summary>
        /// Retrieves keywords from the user
        /// In contrast to the method in Editor, this method will not marshal the command calls to the main thread.
        /// Since the parameter message is cleared and set to an empty message automatically.
        /// </summary>
        /// <param name="options">the options to use</param>
        /// <returns>the prompt result</returns>
        [NotNull]
        public PromptResult GetKeywords([NotNull] MapPromptKeywordOptions options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            PromptKeywordOptions promptKeywordOptions = new PromptKeywordOptions(options.PromptMessage);

            // add all user keywords
            foreach (MapPromptKeyWord keyWord in options.KeyWordList)
            {
                // Each keyword is registered with its global name, local name and display text;
                // the default below is looked up by the global name, so it has to be one of the
                // keywords in this list.
                promptKeywordOptions.Keywords.Add(keyWord.GlobalNameShortCut, keyWord.LocalNameShortCut, keyWord.DisplayText);
            }
            promptKeywordOptions.AppendKeywordsToMessage = options.AppendKeywordsToMessage;

            // save the default
            if (options.Default != null)
            {
                promptKeywordOptions.Keywords.Default = options.Default.GlobalNameShortCut;
            }
            promptKeywordOptions.AllowArbitraryInput = options.AllowArbitraryInput;
            promptKeywordOptions.AllowNone = options.AllowNone;

            PromptResult result = editor.GetKeywords(promptKeywordOptions);
            // StringResult is copied back into the options so callers can read text typed in when
            // arbitrary input is allowed.
            options.ArbitraryInput = result.StringResult;

            return result;
        }


        /// <summary>
        /// Draw a vector from one point to another point
        /// </summary>
        /// <param name="from">the point to start drawing</param>
        /// <param name="to">the point to stop drawing</param>
        /// <param name="color">the color to use for drawing (must be in rgb format!!)</param>
        /// <param name="drawHighlighted">if true the vector is highlighted</param>
        public void DrawVector(Point3d from, Point3d to, int color, bool drawHighlighted)
        {
            editor.DrawVector(from, to, color, drawHighlighted);
        }


        /// <summary>
        /// Updates the current view to zoom to a rectangle.
        /// </summary>
        /// <param name="minEasting">The minimum easting</param>
        /// <param name="minNorthing">The minimum northing</param>
        /// <param name="maxEasting">The maximum easting</param>
        /// <param name="maxNorthing">The maximum northing</param>
        public void SetCurrentView(double minEasting, double minNorthing, double maxEasting, double maxNorthing)
        {
            try
            {
                // retrieve the current view
                using (ViewTableRecord view = editor.GetCurrentView())
                {
                    // Compute the transformation matrix from WCS to the viewport's DCS (display coordinate system) (see AutoCAD .NET Developer's Guide)
                    Matrix3d matrix;
                    // These three steps build DCS to WCS from the view direction, the target
                    // offset and the negated twist; the order matters because matrix products do
                    // not commute.
                    matrix = Matrix3d.PlaneToWorld(view.ViewDirection);
                    matrix = Matrix3d.Displacement(view.Target - Point3d.Origin) * matrix;
                    matrix = Matrix3d.Rotation(-view.ViewTwist, view.ViewDirection, view.Target) * matrix;
                    // The inverse turns the matrix into WCS to DCS, since the view center has to
                    // be given in display coordinates.
                    matrix = matrix.Inverse();

                    // Compute the new width and height
                    double width = maxEasting - minEasting;
                    double height = maxNorthing - minNorthing;

                    // Compute the new center point and transform into the viewport's DCS
                    // the point z is currently set to 0, can be that the z coordinate must be computed further
                    Point3d center = new Point3d(minEasting + Math.Abs(width / 2), minNorthing + Math.Abs(height / 2), 0);
                    center = center.TransformBy(matrix);

                    // Update the view
                    view.CenterPoint = new Point2d(center.X, center.Y);
                    // A degenerate rectangle, where width and height are both zero, only pans; the
                    // current zoom is kept so the view never gets a zero size.
                    if (0.0 != width || 0.0 != height)
                    {
                        view.Width = Math.Abs(width);
                        view.Height = Math.Abs(height);
                    }
                    // An AutoCAD exception from reading or setting the view is caught below, so
                    // the call fails silently and the view stays as it was.
                    editor.SetCurrentView(view);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                // the view could not be changed, the current view stays
            }
        }

        /// <summary>
        /// Retrieves the current view extends
        /// </summary>
        /// <param name="minEasting">The minimum easting</param>
        /// <param name="minNorthing">The minimum northing</param>
        /// <param name="maxEasting">The maximum easting</param>
        /// <param name="maxNorthing">The maximum northing</param>
        /// <returns>true if the action was successful</returns>
        public bool GetCurrentView(out double minEasting, out double minNorthing, out double maxEasting, out double maxNorthing)
        {
            try
            {
                using (ViewTableRecord view = editor.GetCurrentView())
                {
                    Point2d center2d = view.CenterPoint;
                    Point3d center = new Point3d(center2d.X, center2d.Y, 0);
                    Vector3d viewDirection = view.ViewDirection;
                    Point3d viewTarget = view.Target;
                    double viewTwist = view.ViewTwist;

                    Matrix3d wcsInDCS = Matrix3d.PlaneToWorld(viewDirection);
                    wcsInDCS = Matrix3d.Displacement(viewTarget - Point3d.Origin) * wcsInDCS;
                    wcsInDCS = Matrix3d.Rotation(-viewTwist, viewDirection, viewTarget) * wcsInDCS;

                    // This matrix is DCS to WCS without inversion, because the stored CenterPoint
                    // is in display coordinates and the extents are returned in world coordinates.
                    center = center.TransformBy(wcsInDCS);

                    // Half of the view size gives the extents, e.g. a width of 200 around a center
                    // X of 1000 gives 900 to 1100; view twist is not taken into account for the
                    // box.
                    double width = view.Width / 2;
                    double height = view.Height / 2;

                    minEasting = center.X - width;
                    minNorthing = center.Y - height;
                    maxEasting = center.X + width;
                    maxNorthing = center.Y + height;
                }

                return true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                // On failure every output is NaN, so callers that ignore the return value get
                // values that cannot be mistaken for real extents.
                minEasting = minNorthing = maxEasting = maxNorthing = double.NaN;
                return false;
            }
        }

        /// <summary>
        /// Moves the current view to a new position (resepcts zoom level).
        /// This call does nothing besides moving the center of the view (i.e. panning).
        /// 
        /// Use GetCurrentView() and SetCurrentView() in case
        /// you want to zoom in and out.
        /// </summary>
        /// <param name="centerX">the x coordinate of the new view center</param>
        /// <param name="centerY">the y coordinate of the new view center</param>
        /// <returns>true if the view was moved</returns>
        public bool MoveCurrentView(double centerX, double centerY)
        {
            try
            {
                double minE, minN, maxE, maxN;
                if (!GetCurrentView(out minE, out minN, out maxE, out maxN))
                {
                    WriteMessage(Resources.msgUnableToRetrieveViewExtends);
                    return false;
                }

                // The current extents only supply the size, so panning keeps the zoom level
                // unchanged.
                double height = (maxN - minN);
                double width = (maxE - minE);

                // This view is read a second time and disposed in the finally block because
                // GetCurrentView already disposed its own copy.
                var vtr = editor.GetCurrentView();
                try
                {
                    Matrix3d wcsInDCS = Matrix3d.PlaneToWorld(vtr.ViewDirection);
                    wcsInDCS = Matrix3d.Displacement(vtr.Target - Point3d.Origin) * wcsInDCS;
                    wcsInDCS = Matrix3d.Rotation(-vtr.ViewTwist, vtr.ViewDirection, vtr.Target) * wcsInDCS;

                    // Using inversion so that WCS in DCS becomes DCS in WCS
                    wcsInDCS = wcsInDCS.Inverse();

                    Point3d center = new Point3d(centerX, centerY, 0).TransformBy(wcsInDCS);

                    vtr.CenterPoint = new Point2d(center.X, center.Y);
                    if (0.0 != width || 0.0 != height)
                    {
                        vtr.Width = Math.Abs(width);
                        vtr.Height = Math.Abs(height);
                    }
                    editor.SetCurrentView(vtr);

                    return true;
                }
                finally
                {
                    if (vtr != null)
                        vtr.Dispose();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                WriteMessage(Resources.msgUnableToRetrieveViewExtends);
                return false;
            }
        }




        /// <summary>
        /// Clears the selection on the map
        /// </summary>
        public void ClearSelection()
        {
            // The implied selection is cleared only when reading it did not fail, which avoids
            // setting a selection in a state where the editor reports an error.
            PromptSelectionResult promptResult = editor.SelectImplied();
            if (PromptStatus.Error != promptResult.Status)
            {
                editor.SetImpliedSelection(new ObjectId[] { });
            }

            // The continuing flag is reset even when the selection could not be read, so later
            // selections start fresh.
            AcAp.UIBindings.Collections.Selection.IsContinuing = false;
        }


        /// <summary>
        /// Regen's AutoCAD map (Full refresh)
        /// </summary>
        public void Regen()
        {
            // do regen
            editor.Regen();
        }


        /// <summary>
        /// Writes a message, moves the cursor to a new row
        /// Call's are marshalled back to the main thread, within those calls the are executed
        /// </summary>
        /// <param name="message">the message</param>
        public void WriteMessage(string message)
        {
            // The write is marshalled to the main thread, and the null check inside runs there, so
            // a Dispose that happens before the call runs turns it into a no-op.
            MapGwsInterface.MarshalCall(() =>
            {
                if (null != editor)
                {
                    try
                    {
                        editor.WriteMessage(message);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception err)
                    {
                        // NotApplicable is swallowed, so a write in a state where the command line
                        // cannot take it is dropped; any other error is rethrown.
                        if (err.ErrorStatus != ErrorStatus.NotApplicable)
                            throw;
                    }
                }
            });
        }


        /// <summary>
        /// Writes a newline character
        /// </summary>
        public void WriteNewLine()
        {
            MapGwsInterface.MarshalCall(() =>
            {
                if (null != editor)
                {
                    editor.WriteMessage("\n");
                }
            });
        }


        #endregion interface realization


        /// <summary>
        /// called when the object is about to be disposed
        /// </summary>
        /// <param name="disposing">true if the object should be disposed, false if called because the object is beeing finalized</param>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, and the editor reference is cleared afterwards so
            // that queued message calls skip writing.
            base.Dispose(disposing);

            // clear the members
            editor = null;
        }


    }
}
