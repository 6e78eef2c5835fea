using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Map.IM.MapConnector.MapEditor
{
   /// <summary>
    /// Represents a point input. This class is a wrapper around 
    /// Autodesk.AutoCAD.EditorInput.PromptPointResult. As well it contains the transformed point, when
    /// a transformation is needed.
    /// </summary>
    public class MapEditorPointResult
    {
        /// <summary>
        /// The AutoCAD prompt result
        /// </summary>
        private PromptPointResult result;

        /// <summary>
        /// The transformed point (if no transformation is needed the transformed point is the same as the result one
        /// </summary>
        private Point3d transformedPoint;


        /// <summary>
        /// Creates a new instance of this class. The result is directly transformed if no transformable is given 
        /// (transformed point is equal to values in result)
        /// </summary>
        /// <param name="resultArg">The datum result</param>
        public MapEditorPointResult(PromptPointResult resultArg)
            : this(resultArg, resultArg.Value)
        {  }


        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        /// <param name="resultArg">Teh datum result</param>
        /// <param name="transformedPointArg">The datum point</param>
        public MapEditorPointResult(PromptPointResult resultArg, Point3d transformedPointArg)
        {
            // The result is stored as given without a null check, so a null prompt result only
            // fails once a caller uses it.
            result = resultArg;
            // Without a transformation the point passed in is the raw prompt value, so Transformed
            // and Result.Value stay equal.
            transformedPoint = transformedPointArg;
        }


        /// <summary>
        /// Gets the datum result
        /// </summary>
        public PromptPointResult Result
        {
            get { return result; }
        }


        /// <summary>
        /// Gets the transformed point. If the point is invalid the contained values are set to double.NaN. Use
        /// method <see cref="TransformedValid"/> to retrieve the status.
        /// </summary>
        public Point3d Transformed
        {
            get { return transformedPoint; }
        }


        /// <summary>
        /// Only if the transformed point has been transformed is this value true. If false the <see cref="Transformed"/> point
        /// contains invalid values (set to double.NaN)
        /// </summary>
        public bool TransformedValid
        {
            // Validity is judged by NaN only: if any of the three coordinates is NaN the point
            // counts as not transformed, while infinite values still count as valid.
            get { return !double.IsNaN(transformedPoint.X) && !double.IsNaN(transformedPoint.Y) && !double.IsNaN(transformedPoint.Z); }
        }
    }
}
