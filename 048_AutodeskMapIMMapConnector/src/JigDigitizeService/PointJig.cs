/*
 * Drives an interactive AutoCAD jig that digitizes polyline vertices while showing a dynamic
 * length dimension and a dynamic angle dimension for the segment under the cursor. The constructor
 * builds an in-memory polyline from the fixed start vertex plus a trailing placeholder vertex.
 * During dragging, Sampler reads the cursor point and Update moves the placeholder vertex there.
 * Update then repositions both dimensions through UpdateDimensions. When the user types into a
 * dimension, OnDimensionValueChanged keeps only the most recent edit, which callers read back
 * through the two ValueChanged properties.
 */
using System;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.Map.IM.MapConnector.JigDigitizeService
{
    /// <summary>
    /// This is an EntityJig for digitizing polyline vertices.
    /// Adapted from EntityJig.cs sample
    /// </summary>
    internal class PointJig : EntityJig
    {
        /// <summary>
        /// Used to bit encode keyword modes for the jig
        /// </summary>
        [Flags]
        internal enum PointJigKeywords
        {
            /// <summary>
            /// Combine with bitwise OR; the prompt builders include Arc and Undo regardless of
            /// these bits and add Close only when its bit is set.
            /// </summary>
            Arc = 0x01,
            Undo = 0x02,
            Close = 0x04
        }

        /// <summary>
        /// The same strings feed both the bracketed keyword list shown to the user and the
        /// space-separated global keyword names in Sampler's prompt.
        /// </summary>
        internal const string JigKeywordArc = "Arc";
        internal const string JigKeywordUndo = "Undo";
        internal const string JigKeywordClose = "Close";

        /// <summary>
        /// Built once in the constructor and returned on every GetDynamicDimensionData call; index
        /// 0 is the aligned dimension and index 1 the angular one, an order that
        /// OnDimensionValueChanged and UpdateDimensions rely on.
        /// </summary>
        private readonly DynamicDimensionDataCollection dimensionDataCollection;
        /// <summary>
        /// Fixed at construction: passes through the WCS origin with the UCS Z axis as normal, and
        /// cursor points are projected into its 2D coordinates before becoming vertices.
        /// </summary>
        private readonly Plane calculationPlane;
        /// <summary>
        /// Last accepted cursor point; Sampler compares each new sample against it to report
        /// NoChange.
        /// </summary>
        private Point3d m_tempPoint;
        private string prompt;
        /// <summary>
        /// After any dimension edit at most one of these two holds a value.
        /// </summary>
        private double? alignedDimensionValueChanged;
        private double? angularDimensionValueChanged;
        /// <summary>
        /// By default Close is hidden until a caller adds its flag through Keywords.
        /// </summary>
        private PointJigKeywords keywords = PointJigKeywords.Arc | PointJigKeywords.Undo;

        public PointJig(string prompt, Point3d startPoint)
            : this(prompt, startPoint, null, null)
        {
        }

        public PointJig(string prompt, Point3d startPoint, double? alignedDimension, double? angularDimension)
            : base(new Polyline())
        {
            if (ReferenceEquals(startPoint, null))
                throw new ArgumentNullException("startPoint");
            this.prompt = prompt;
            alignedDimensionValueChanged = alignedDimension;
            angularDimensionValueChanged = angularDimension;
            // First vertex is the start point with zero bulge and widths; these two value fields
            // must already be set because CreateDynamicDimensions reads them.
            Line.AddVertexAt(Line.NumberOfVertices, 
                             new Point2d(startPoint.X, startPoint.Y), 0, 0, 0);
            dimensionDataCollection = CreateDynamicDimensions(Line);
            var pnt = new Point3d(0, 0, 0);
            Vector3d nrm = new Vector3d(0, 0, 1);
            // Turns the UCS Z axis into world coordinates so the polyline and dimensions lie in
            // the current UCS plane.
            nrm = nrm.TransformBy(CurrentUserCoordinateSystem);
            calculationPlane = new Plane(pnt, nrm);
            var p = Entity as Polyline;
            p.SetDatabaseDefaults();
            p.Normal = nrm;
            // Start vertex plus this placeholder gives two vertices, so Sampler shows keywords
            // from the first sample and Update always has a segment to dimension.
            AddDummyVertex();
        }

        /// <summary>
        /// Set before dragging; the prompt is rebuilt from this value on every sample.
        /// </summary>
        public PointJigKeywords Keywords
        {
            get
            {
                return keywords;
            }
            set
            {
                keywords = value;
            }
        }

        /// <summary>
        /// Includes the trailing placeholder vertex that follows the cursor.
        /// </summary>
        public Polyline Polyline
        {
            get { return Entity as Polyline; }
        }

        Document ActiveDocument
        {
            get
            {
                return AcadApp.DocumentManager.MdiActiveDocument;
            }
        }

        Editor Editor
        {
            get
            {
                return ActiveDocument.Editor;
            }
        }

        private Matrix3d CurrentUserCoordinateSystem
        {
            get { return Editor.CurrentUserCoordinateSystem; }
        }

        protected Polyline Line
        {
            get { return Entity as Polyline; }
        }

        /// <summary>
        /// Both dimensions are focal; a preset value locks that dimension against editing and shows
        /// the number as fixed text instead of the measured value.
        /// </summary>
        protected DynamicDimensionDataCollection CreateDynamicDimensions(Entity entity)
        {
            DynamicDimensionDataCollection dimensionDataCollection = new DynamicDimensionDataCollection();
            AlignedDimension alignedDimension = new AlignedDimension();
            alignedDimension.SetDatabaseDefaults();
            DynamicDimensionData alignedDynamicDimData = new DynamicDimensionData(alignedDimension, true, true);
            alignedDynamicDimData.Focal = true;
            if (alignedDimensionValueChanged.HasValue)
            {
                alignedDynamicDimData.Editable = false;
                alignedDimension.DimensionText = alignedDimensionValueChanged.ToString();
            }
            dimensionDataCollection.Add(alignedDynamicDimData);
            alignedDimension.DynamicDimension = true;
            Dimension angularDimension = new Point3AngularDimension();
            angularDimension.SetDatabaseDefaults();
            DynamicDimensionData angularDynamicDimData = new DynamicDimensionData(angularDimension, true, true);
            angularDynamicDimData.Focal = true;
            if (angularDimensionValueChanged.HasValue)
            {
                angularDynamicDimData.Editable = false;
                angularDimension.DimensionText = angularDimensionValueChanged.ToString();
            }
            dimensionDataCollection.Add(angularDynamicDimData);
            angularDimension.DynamicDimension = true;
            return dimensionDataCollection;
        }

        protected override DynamicDimensionDataCollection GetDynamicDimensionData(double dimScale)
        {
            return dimensionDataCollection;
        }

        /// <summary>
        /// Index 0 is the aligned dimension, anything else the angular one; editing one clears the
        /// other, so typing 10 into the length leaves Aligned = 10 and Angular = null.
        /// </summary>
        protected override void OnDimensionValueChanged(DynamicDimensionChangedEventArgs e)
        {
            if (e.Index == 0)
            {
                alignedDimensionValueChanged = e.Value;
                angularDimensionValueChanged = null;
            }
            else
            {
                alignedDimensionValueChanged = null;
                angularDimensionValueChanged = e.Value;
            }
        }

        internal double? AlignedDimensionValueChanged
        {
            get
            {
                return alignedDimensionValueChanged;
            }
        }

        internal double? AngularDimensionValueChanged
        {
            get
            {
                return angularDimensionValueChanged;
            }
        }

        /// <summary>
        /// Moves the last vertex to the sampled point in calculation-plane coordinates; returning
        /// true asks AutoCAD to redraw the jig.
        /// </summary>
        protected override bool Update()
        {
            Polyline line = Entity as Polyline;
            line.SetPointAt(line.NumberOfVertices - 1, m_tempPoint.Convert2d(calculationPlane));
            if (line.NumberOfVertices > 1)
                UpdateDimensions();
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions options = new JigPromptPointOptions();
            // Enter (a null response) is allowed, and ends the drag as Cancel through the final
            // branch below.
            options.UserInputControls =
                    (UserInputControls.Accept3dCoordinates
                    | UserInputControls.NullResponseAccepted
                    | UserInputControls.NoNegativeResponseAccepted);
            Polyline currPoly = Entity as Polyline;
            // A single vertex gets the bare prompt, no vertices cancels the jig, and otherwise the
            // keyword list is appended directly to the prompt text.
            if (currPoly.NumberOfVertices == 1)
            {                
                options.Message = prompt;
            }
            else if (currPoly.NumberOfVertices > 1)
            {                
                options.SetMessageAndKeywords(prompt + GetKeywords() ,GetGlobalKeywords());
            }
            else
            {
                return SamplerStatus.Cancel;
            }
            PromptPointResult result = prompts.AcquirePoint(options);
            if (result.Status == PromptStatus.Other)
            {
                return SamplerStatus.OK;
            }
            else if (result.Status == PromptStatus.OK)
            {
                // An unchanged point returns NoChange so AutoCAD skips Update and the redraw.
                if (m_tempPoint == result.Value)
                {
                    return SamplerStatus.NoChange;
                }
                else
                {
                    m_tempPoint = result.Value;
                    return SamplerStatus.OK;
                }
            }
            else if (result.Status == PromptStatus.Keyword)
            {
                return SamplerStatus.OK;
            }
            else
            {
                // Covers Cancel, Error and the None status produced by Enter.
                return SamplerStatus.Cancel;
            }
        }

        /// <summary>
        /// Yields "Arc Close Undo" with Close enabled, otherwise "Arc Undo".
        /// </summary>
        private string GetGlobalKeywords()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(JigKeywordArc);
            sb.Append(" ");
            if ((Keywords & PointJigKeywords.Close) == PointJigKeywords.Close)
            {
                sb.Append(JigKeywordClose);
                sb.Append(" ");
            }
            sb.Append(JigKeywordUndo);
            return sb.ToString();
        }

        /// <summary>
        /// Yields "[Arc/Close/Undo]" or "[Arc/Undo]"; it carries no leading space, so any separator
        /// must come from the prompt.
        /// </summary>
        private string GetKeywords()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            sb.Append(JigKeywordArc);
            sb.Append("/");
            if ((Keywords & PointJigKeywords.Close) == PointJigKeywords.Close)
            {
                sb.Append(JigKeywordClose);
                sb.Append("/");
            }
            sb.Append(JigKeywordUndo);
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// The (0,0) position is temporary; the next Update overwrites it with the cursor point.
        /// </summary>
        private void AddDummyVertex()
        {
            Polyline line = Entity as Polyline;
            line.AddVertexAt(line.NumberOfVertices,
                             new Point2d(0, 0), 0, 0, 0);
        }

        /// <summary>
        /// Drops the last vertex and does nothing on an empty polyline.
        /// </summary>
        private void RemoveDummyVertex()
        {
            Polyline line = Entity as Polyline;
            if (line.NumberOfVertices > 0)
            {
                line.RemoveVertexAt(line.NumberOfVertices - 1);
            }
        }

        private void UpdateDimensions()
        {
            Polyline line = (Polyline)Entity;
            // Measures only the final segment, from the last fixed vertex to the cursor vertex.
            Point3d p1 = line.GetPoint3dAt(line.NumberOfVertices - 2);
            Point3d p2 = line.GetPoint3dAt(line.NumberOfVertices - 1);

            //For the aligned dimension, the center point, and direction point
            //It's important to place the aligned dimension in the computed calculation plane
            Point3d alignedCtrPt = 0.5 * (p1 + p2.GetAsVector());
            Vector3d p1p2Vec = (p2 - p1);
            double distance = p1p2Vec.Length;
            // Normal cross segment gives an in-plane perpendicular whose length equals the segment
            // length.
            Vector3d alignedVec = calculationPlane.Normal.CrossProduct(p1p2Vec);
            //Make sure the aligned vector points away from the UCS X axis
            Matrix3d ucsMtrx = CurrentUserCoordinateSystem;
            CoordinateSystem3d ucs = ucsMtrx.CoordinateSystem3d;
            // For a segment along +Y with normal +Z, the cross product is -X, whose dot with X is
            // -1, so it is kept; a +X result would be negated.
            if (alignedVec.DotProduct(ucs.Xaxis) > 0)
                alignedVec = -alignedVec;
            // Signed distance of p1 from the origin along the normal, so the dimensions sit at the
            // polyline's elevation.
            double elevationValue = calculationPlane.Normal.DotProduct(p1.GetAsVector());
            
            //The dimension line offset is driven by the current view width
            double scaleFactor = GetScaleFactor();
            Vector3d displacementDir = CurrentUserCoordinateSystem.CoordinateSystem3d.Xaxis;
            // Because alignedVec has the segment's length, dividing by distance puts the dimension
            // line exactly scaleFactor from the midpoint; a 200-unit-wide view gives 10 units.
            Point3d alignedDimLnPoint = alignedCtrPt + (scaleFactor / distance) * alignedVec;

            //For the angular dimension points
            Vector3d offsetVector = p2 - p1;
            // The angle is measured at p1 between a leg slightly along UCS X and a leg almost
            // reaching p2, so it reads the segment's direction relative to UCS X.
            Point3d angularDimPoint1 = p1 + 0.00625 * displacementDir;
            Point3d angularDimPoint2 = p1 + 0.99375 * offsetVector;

            // These casts depend on the order in which CreateDynamicDimensions added the
            // dimensions.
            AlignedDimension alignedDim = (AlignedDimension)dimensionDataCollection[0].Dimension;
            alignedDim.Normal = calculationPlane.Normal;
            alignedDim.Elevation = elevationValue;
            alignedDim.XLine1Point = p1;
            alignedDim.XLine2Point = p2;
            alignedDim.DimLinePoint = alignedDimLnPoint;

            Point3AngularDimension angularDim = (Point3AngularDimension)dimensionDataCollection[1].Dimension;
            angularDim.Normal = calculationPlane.Normal;
            angularDim.CenterPoint = p1;
            angularDim.XLine1Point = angularDimPoint1;
            angularDim.XLine2Point = angularDimPoint2;
            // False means the extension lines are not suppressed.
            angularDim.Dimse1 = false;
            angularDim.Dimse2 = false;
            angularDim.Elevation = elevationValue;
            // The arc point lies between the two legs, at p1 moved one unit along UCS X plus the
            // full segment.
            Vector3d dimensionArcVector = ((Vector3d)displacementDir + offsetVector);
            Point3d dimensionArcPoint = p1 + dimensionArcVector;
            angularDim.ArcPoint = dimensionArcPoint;
        }
        
        /// <summary>
        /// Get scalefactor by current width view in a view table record
        /// </summary>
        private double GetScaleFactor()
        {
            using (ViewTableRecord viewTableRecord = Editor.GetCurrentView())
            {
                // The view width is divided by 20, so the offset tracks zoom: zooming out widens
                // the gap in drawing units.
                return viewTableRecord.Width/20;
            }        
        }

        private Vector3d GetOffsetVector(Vector3d alignedVector)
        {
            using (ViewTableRecord viewTableRecord = Editor.GetCurrentView())
            {
                double distance = Math.Sqrt(alignedVector.X * alignedVector.X + alignedVector.Y * alignedVector.Y + alignedVector.Z * alignedVector.Z);
                // A zero, NaN or infinite length cannot be rescaled, so the vector is returned as
                // given.
                if (double.IsNaN(distance) || double.IsInfinity(distance) || distance == 0)
                    return alignedVector;
                // Rescales to a length of width/20; for (3,4,0) in a 100-wide view the factor is
                // 5/20... rather 100/20/5 = 1, leaving it unchanged.
                double factor = viewTableRecord.Width / 20 / distance;
                return new Vector3d(alignedVector.X * factor,
                    alignedVector.Y * factor, alignedVector.Z * factor);
            }
        }
    }
}
