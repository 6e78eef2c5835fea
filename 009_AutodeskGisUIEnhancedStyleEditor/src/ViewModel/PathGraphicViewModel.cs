/*
 * Represents a path graphic whose size is set through its X and Y scale parameters rather than
 * stored dimensions. Its extent comes from measuring the symbol definition once through a style
 * preview, then widening that box by half the line weight. Rescaling multiplies the scale
 * parameters when they are numeric; otherwise it builds a product expression and passes it to
 * SimplifyExpression. Width and height are enabled only when the parent instance holds exactly one
 * sub-symbol definition and enables them itself.
 */
using System;
using System.Globalization;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.ExpressionEditor;
using System.Windows;
using Autodesk.Gis.StylePreview;
using System.Drawing;


namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    public class PathGraphicViewModel : SymbolGraphicsViewModel
    {
        /// <summary>
        /// Created on the first extent request together with bounds; both are kept, so later calls
        /// reuse the first measured bounds.
        /// </summary>
        private StylePreview.StylePreview _stylePreview;
        private RectangleF bounds;

        public PathGraphicViewModel(SymbolInstanceViewModel instance, int graphicsIndex)
            : base(instance, graphicsIndex)
        {
        }        

        #region Height
        public override bool IsHeightEnabled
        {
            get
            {
                return ((ParentInstance.SubSymbolDefinitions.Count == 1) && (ParentInstance.IsHeightEnabled));
            }
        }

        public override bool IsHeightConfigurable()
        {
            return PathScaleYParameter.IsEditable;
        }
        #endregion Height

        #region Width
        public override bool IsWidthEnabled
        {
            get
            {
                return ((ParentInstance.SubSymbolDefinitions.Count == 1) && (ParentInstance.IsWidthEnabled));        
            }
        }

        public override bool NotPathOrSubSymbols
        {
            get
            {
                return ((ParentInstance.SubSymbolDefinitions.Count == 1) && (ParentInstance.NotPathOrSubSymbols));
            }
        }

        public override bool IsWidthConfigurable()
        {
            return PathScaleXParameter.IsEditable;            
        }
        #endregion Width

        protected override bool GetInstanceExtent(out double x1, out double y1, out double x2, out double y2, out string exprWidth, out string exprHeight)
        {           
            if (_stylePreview == null)
            {
                //This call to the style previews is an expensive operation, but necessary to determine what 
                //the bounds of the polyline path are.                
                _stylePreview = new StylePreview.StylePreview(StyleEditorContext.StylePreviewContext, "", "", StyleEditorContext.ScreenDpi);
                bounds = new RectangleF();
                // Throws a plain Exception when the extents cannot be determined.
                if (!_stylePreview.GetSymbolExtents(SimpleSymbolDefinition, ref bounds))
                    throw new Exception();
            }

            x1 = bounds.Left;
            // The extents come with Y up (Top is the upper edge), so y1 gets the lower edge and y2 the upper one.
            y1 = bounds.Bottom;
            x2 = bounds.Right;
            y2 = bounds.Top;

            // Example: bounds from 0 to 10 on both axes with a line weight of "2" become -1 to 11.
            ApplyLineWeight(ref x1, ref y1, ref x2, ref y2);

            // Returns false with empty expressions, because the extent here is always numeric.
            exprWidth = exprHeight = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns the raw scale expressions, and true only when both parse as numbers. This parse
        /// uses the current culture, unlike the invariant parsing in the scaling methods.
        /// </summary>
        protected override bool GetScale(out string scaleX, out string scaleY)
        {
            scaleX = PathScaleXParameter.ValueParameter;
            scaleY = PathScaleYParameter.ValueParameter;

            double test;
            if ((double.TryParse(scaleX, out test) == true) && (double.TryParse(scaleY, out test) == true))            
                return true;            
            return false;
        }

        /// <summary>
        /// Replaces the Y scale outright with the given text; the X scale is left unchanged.
        /// </summary>
        internal override void DoSetNewScale(string scale)
        {
            PathScaleYParameter.ValueParameter = scale;        
        }

        /// <summary>
        /// A numeric scale and a numeric factor are multiplied, so "2" by "1.5" gives "3".
        /// Otherwise "(old) * (factor)" is passed to SimplifyExpression and the result is stored.
        /// </summary>
        internal override void DoScaleGeometryHeight(string scale)
        {
            double originalScale = 0.0;
            double scaleChange = 0.0;           
            if ((double.TryParse(PathScaleYParameter.ValueParameter, NumberStyles.Float, CultureInfo.InvariantCulture, out originalScale) == true)
                && (double.TryParse(scale, NumberStyles.Float, CultureInfo.InvariantCulture, out scaleChange) == true))                
            {
                PathScaleYParameter.ValueParameter = (originalScale * scaleChange).ToString(CultureInfo.InvariantCulture);                 
            }
            else
            {                                
                PathScaleYParameter.ValueParameter = (SimplifyExpression(string.Format("({0}) * ({1})", PathScaleYParameter.ValueParameter, scale)));                
            }
        }

        /// <summary>
        /// Same as DoScaleGeometryHeight, applied to the X scale.
        /// </summary>
        internal override void DoScaleGeometryWidth(string scale)
        {
            double originalScale = 0.0;
            double scaleChange = 0.0;
            if ((double.TryParse(PathScaleXParameter.ValueParameter, NumberStyles.Float, CultureInfo.InvariantCulture, out originalScale) == true)
                && (double.TryParse(scale, NumberStyles.Float, CultureInfo.InvariantCulture, out scaleChange) == true))
            {
                PathScaleXParameter.ValueParameter = (originalScale * scaleChange).ToString(CultureInfo.InvariantCulture);                                              
            }
            else
            {                
                PathScaleXParameter.ValueParameter = (SimplifyExpression(string.Format("({0}) * ({1})", PathScaleXParameter.ValueParameter, scale)));
            }
        }

        /// <summary>
        /// Grows the box by half the weight on every side. A non-numeric, zero or negative weight
        /// leaves the box unchanged.
        /// </summary>
        private void ApplyLineWeight(ref double x1, ref double y1, ref double x2, ref double y2)
        {
            if (LineWeight.ValueParameter.IsDouble())
            {
                double weight = LineWeight.ValueParameter.ToDouble();
                if (weight > 0)
                {
                    x1 = x1 - weight / 2;
                    y1 = y1 - weight / 2;

                    x2 = x2 + weight / 2;
                    y2 = y2 + weight / 2;
                }
            }
        }
    }   
}
