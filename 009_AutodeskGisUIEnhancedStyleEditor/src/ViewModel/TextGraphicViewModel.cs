/*
 * Handles a text graphic whose size is driven by a single value, the font height; its width is
 * never enabled or configurable. The extent is a vertical span of font height centred on the
 * origin. That span has zero width when the font height is numeric, and a fixed width of 2 when it
 * is a suffixed expression whose base is numeric. Rescaling multiplies the font height and both
 * positions when they are numeric. Otherwise it wraps them in the *(((s)+1-1)) suffix built by
 * SetScaleWithMagic. The positions are lazily created parameters over the text symbol's X and Y.
 */
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.ExpressionEditor;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;


namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    public class TextGraphicViewModel : SymbolGraphicsViewModel
    {
        private SymbolParameterViewModel _positionXParameter;
        private SymbolParameterViewModel _positionYParameter;

        public TextGraphicViewModel(SymbolInstanceViewModel instance, int graphicsIndex)
            : base(instance, graphicsIndex)
        {
        }

        #region Height
        public override bool IsHeightEnabled
        {
            get
            {
                //The height is not editable in text graphics                
                return false;
            }
        }

        public override bool IsHeightConfigurable()
        {
            return FontHeight.IsEditable;
        }
        #endregion Height

        #region Width
        public override bool IsWidthEnabled
        {
            get
            {
                //The width is not editable in text graphics
                return false;
            }
        }

        public override bool IsWidthConfigurable()
        {
            return false;
        }
        #endregion Width

        /// <summary>
        /// Multiplies the Y position by the height factor when both are numeric: position "3" with
        /// factor "2" gives "6". Otherwise the position is left as it is. This method works on
        /// Value, not on the raw ValueParameter.
        /// </summary>
        protected override void SetHeightCoupledParameters(string scaleHeight)
        {                       
            if (PositionYParameter.Value.IsDouble() && scaleHeight.IsDouble())
            {                
                PositionYParameter.Value = (PositionYParameter.Value.ToDouble() * scaleHeight.ToDouble()).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Returns null until both a definition and a text symbol exist; the parameter is then
        /// created with a zero default and no scale.
        /// </summary>
        public SymbolParameterViewModel PositionXParameter
        {
            get
            {
                if ((_positionXParameter == null) && (SimpleSymbolDefinition != null))
                {
                    if (TextSymbol != null)
                    {
                        _positionXParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition,
                            TextSymbol.PositionX, this.GetZeroString(), null);
                    }
                }
                return _positionXParameter;
            }
        }        

        public SymbolParameterViewModel PositionYParameter
        {
            get
            {
                if ((_positionYParameter == null) && (SimpleSymbolDefinition != null))
                {
                    if (TextSymbol != null)
                    {
                        _positionYParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition,
                            TextSymbol.PositionY, this.GetZeroString(), null);
                    }
                }
                return _positionYParameter;
            }
        }

        /// <summary>
        /// A plain numeric font height gives a zero-width box: "8" yields y from -4 to 4 and a
        /// return of false.
        /// </summary>
        protected override bool GetInstanceExtent(out double x1, out double y1, out double x2, out double y2, out string widthExpr, out string heightExpr)
        {            
            double fontHeight;
            if (double.TryParse(FontHeight.ValueParameter, NumberStyles.Float, CultureInfo.InvariantCulture, out fontHeight) == true)
            {
                x1 = 0.0;
                y1 = -(fontHeight / 2);
                x2 = 0.0;
                y2 = (fontHeight / 2);
                heightExpr = string.Empty;
                widthExpr = string.Empty;
                return false;                        
            }
            else
            {
                // Uses the same suffix pattern as the image view model but without the $ anchor,
                // so a match need not sit at the end of the expression.
                const string scaleFilter = @"\*(\(\(\(.*\)\+1-1\)\))";
                string fontExpr = FontHeight.ValueParameter;

                System.Text.RegularExpressions.Regex scaleRegEx = new System.Text.RegularExpressions.Regex(scaleFilter);
                System.Text.RegularExpressions.Match scaleMatch = scaleRegEx.Match(fontExpr);
                if(scaleMatch.Success)
                {
                    // The removed span is counted back from the end of the expression, not from
                    // where the match was found.
                    heightExpr = fontExpr.Remove(fontExpr.Length - scaleMatch.Value.Length,
                                                scaleMatch.Value.Length);
                }
                else
                {
                    heightExpr = fontExpr;
                }
                                
                // The width of 2 is kept only when the height cannot be resolved and true is
                // returned.
                widthExpr = "2.0";

                double height;
                // Example: "12*(((S)+1-1))" strips to "12", giving x from -1 to 1, y from -6 to 6,
                // and a return of false.
                if (double.TryParse(heightExpr, NumberStyles.Float, CultureInfo.InvariantCulture, out height))
                {
                    x1 = -1.0;
                    x2 = 1.0;
                    y1 = -(height / 2);
                    y2 = (height / 2);
                    widthExpr = string.Empty;
                    heightExpr = string.Empty;                    
                    return false;
                }              
            }
            // Reached only when the stripped font height is still not numeric; the expressions
            // then carry the stripped height and "2.0".
            x1 = x2 = y1 = y2 = 0.0;            
            return true;
        }

        /// <summary>
        /// The X scale is always "1.0". The Y scale is group 1 of a suffix in the font height, or
        /// "1.0" when there is none. The result says whether scaleY parses under the current
        /// culture, so a captured group, with its parentheses and +1-1, makes it false.
        /// </summary>
        protected override bool GetScale(out string scaleX, out string scaleY)
        {
            string fontExpression = FontHeight.ValueParameter;
            const string scaleFilter = @"\*(\(\(\(.*\)\+1-1\)\))";
            
            System.Text.RegularExpressions.Regex scaleRegEx = new System.Text.RegularExpressions.Regex(scaleFilter);
            System.Text.RegularExpressions.Match scaleMatch = scaleRegEx.Match(fontExpression);
            if (scaleMatch.Success)
            {
                scaleY = scaleMatch.Groups[1].Value;
            }
            else
            {
                scaleY = "1.0";
            }
            scaleX = "1.0";
            double tempScaleValue;
            if (double.TryParse(scaleY, out tempScaleValue))            
                return true;
            else
                return false;
        }

        /// <summary>
        /// Scales the font height and both positions by one factor, so the text grows evenly about
        /// the origin. Example: font "10", X "2" and Y "4" with factor "2" become "20", "4" and
        /// "8". Any value that is not numeric falls back to SetScaleWithMagic, and all three fall
        /// back when the factor is not numeric.
        /// </summary>
        internal override void DoScaleGeometryHeight(string scale)
        {
            double scaleChange;
            
            if(double.TryParse(scale, NumberStyles.Float, CultureInfo.InvariantCulture, out scaleChange))
            {
                double fontHeight;
                if (double.TryParse(FontHeight.ValueParameter, NumberStyles.Float, CultureInfo.InvariantCulture, out fontHeight))
                {                   
                    FontHeight.ValueParameter = (fontHeight * scaleChange).ToString(CultureInfo.InvariantCulture);
                }
                else
                {                    
                    FontHeight.ValueParameter = SetScaleWithMagic(FontHeight.ValueParameter, scale);
                }

                double positionX;
                if (double.TryParse(PositionXParameter.ValueParameter, NumberStyles.Float, CultureInfo.InvariantCulture, out positionX))
                {                    
                    PositionXParameter.ValueParameter = (positionX * scaleChange).ToString(CultureInfo.InvariantCulture);
                }
                else
                {                    
                    PositionXParameter.ValueParameter = SetScaleWithMagic(PositionXParameter.ValueParameter, scale);
                }

                double positionY;
                if (double.TryParse(PositionYParameter.ValueParameter, NumberStyles.Float, CultureInfo.InvariantCulture, out positionY))
                {                   
                    PositionYParameter.ValueParameter = (positionY * scaleChange).ToString(CultureInfo.InvariantCulture);
                }
                else
                {                    
                    PositionYParameter.ValueParameter = SetScaleWithMagic(PositionYParameter.ValueParameter, scale);
                }
            }           
            else
            {
                FontHeight.ValueParameter = SetScaleWithMagic(FontHeight.ValueParameter, scale);
                PositionXParameter.ValueParameter = SetScaleWithMagic(PositionXParameter.ValueParameter, scale);
                PositionYParameter.ValueParameter = SetScaleWithMagic(PositionYParameter.ValueParameter, scale);
            }
        }

        /// <summary>
        /// Replaces any suffix with one built from newScale, passing both the base and the scale
        /// through SimplifyExpression. Both branches produce the same shape and differ only in
        /// whether a suffix was removed first, so repeated calls replace the factor rather than
        /// stack it.
        /// </summary>
        private string SetScaleWithMagic(string original, string newScale)
        {
            string retVal;
            const string scaleFilter = @"\*(\(\(\(.*\)\+1-1\)\))";
            System.Text.RegularExpressions.Regex scaleRegEx = new System.Text.RegularExpressions.Regex(scaleFilter);
            System.Text.RegularExpressions.Match scaleMatch = scaleRegEx.Match(original);
            if (scaleMatch.Success)
            {
                retVal = original.Remove(original.Length - scaleMatch.Value.Length, scaleMatch.Value.Length);
                return (string.Format("({0})*((({1})+1-1))", SimplifyExpression(retVal), SimplifyExpression(newScale)));
            }
            else
            {
                retVal = original;
                return (string.Format("({0})*((({1})+1-1))", SimplifyExpression(retVal), SimplifyExpression(newScale)));
            }
            
        }
        
    }    
}
