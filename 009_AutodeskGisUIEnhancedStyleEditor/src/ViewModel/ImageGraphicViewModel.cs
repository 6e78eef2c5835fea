/*
 * Presents an image symbol's width, height and position as editable values and rescales them,
 * either numerically or by appending a marked scale suffix. The width and height parameters are
 * created lazily from the image symbol, and they are tied to the instance scale only when the
 * symbol is size-scalable. ImageWidth and ImageHeight read and write the scaled, unit-bearing text
 * of those parameters. GetInstanceExtent strips any suffix to build a box centred on the position,
 * and GetScale reads the suffix back. The scaling methods multiply numeric values and otherwise
 * replace the suffix through SetScaleWithMagic. The suffix has the form *(((s)+1-1)); the +1-1
 * leaves the value unchanged but gives the pattern something to find.
 */
using System;
using System.Globalization;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.ExpressionEditor;
using System.Windows;


namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    public class ImageGraphicViewModel : SymbolGraphicsViewModel
    {        
        /// <summary>
        /// Matches a scale suffix only at the end of the text, because of the $ anchor. Group 1
        /// holds everything after the asterisk, outer parentheses and +1-1 included. For
        /// "(4)*(((2)+1-1))" the match is "*(((2)+1-1))" and group 1 is "(((2)+1-1))".
        /// </summary>
        private const string ImageScaleFilter = @"\*(\(\(\(.*\)\+1-1\)\))$";
        /// <summary>
        /// Each of these is built by its property on first access and then cached, so it wraps one
        /// expression of the image symbol for the life of this view model.
        /// </summary>
        private SymbolParameterViewModel _imageWidthParameter;
        private SymbolParameterViewModel _positionXParameter;
        private SymbolParameterViewModel _positionYParameter;
        private SymbolParameterViewModel _imageHeightParameter;

        public ImageGraphicViewModel(SymbolInstanceViewModel instance, int graphicsIndex)
            : base(instance, graphicsIndex)
        {
        }

        #region Height
        /// <summary>
        /// Always false, so the generic height control is never enabled for images; whether the
        /// value may change is reported separately by IsHeightConfigurable.
        /// </summary>
        public override bool IsHeightEnabled
        {
            get
            {
                return false;
            }
        }

        public override bool IsHeightConfigurable()
        {
            return ImageHeightParameter.IsEditable;
        }
        #endregion Height

        #region Width
        public override bool IsWidthEnabled
        {
            get
            {
                return false;
            }
        }

        public override bool IsWidthConfigurable()
        {
            return ImageWidthParameter.IsEditable;
        }

        #endregion Width    

        /// <summary>
        /// True unless the SizeScalable expression resolves to the false string, compared without
        /// regard to case. An empty expression, a missing definition or image symbol, or any other
        /// value all count as scalable. The expression is resolved through a throwaway Boolean
        /// parameter view model whose default is the true string.
        /// </summary>
        private bool ImageSizeScalable
        {
            get
            {
                if ((SimpleSymbolDefinition != null) && (ImageSymbol != null))
                {
                    if (string.IsNullOrEmpty(ImageSymbol.SizeScalable))
                        return true;
                    else
                    {
                        string scalable = ImageSymbol.SizeScalable.Trim();                        
                        SymbolParameterViewModel viewModel = new SymbolParameterViewModel(this, 
                            SimpleSymbolDefinition, scalable, 
                           this.GetTrueString(), DataType.Boolean, null);
                        if(viewModel.ValueParameter.Equals(this.GetFalseString(), StringComparison.OrdinalIgnoreCase))
                        {
                            return false;
                        }
                        return true;
                    }
                }
                return true;
            }
        }

        public string ImageHeight
        {
            get
            {
                if (ImageHeightParameter != null)
                {
                    // Reading the height has a side effect: when its parameter is not editable,
                    // aspect locking is switched off.
                    if (IsHeightConfigurable() == false)
                        IsLockAspectEnabled = false;
                    return ImageHeightParameter.ValueWithScaleAndUnit;
                }
                else return this.GetZeroString();
            }
            set
            {
                if (ImageHeightParameter != null)
                {
                    // Only a real change is written, so assigning the same text raises no
                    // notifications.
                    if (ImageHeightParameter.ValueWithScaleAndUnit != value)
                    {
                        ImageHeightParameter.ValueWithScaleAndUnit = value;

                        // Aspect locking needs both sizes to be numeric, so it is turned off as
                        // soon as either size holds an expression.
                        if ((!ImageHeightParameter.ValueWithScaleAndUnit.IsDouble()) ||
                            (!ImageWidthParameter.ValueWithScaleAndUnit.IsDouble()))
                            IsLockAspectEnabled = false;


                        // Both sizes are announced after either one changes, so bindings to the
                        // pair refresh together.
                        OnPropertyChanged("ImageWidth");
                        OnPropertyChanged("ImageHeight");
                        
                    }
                }
            }
        }

        public string ImageWidth
        {
            get
            {
                if (ImageWidthParameter != null)
                {
                    // Same side effect as in ImageHeight: a width that is not editable turns
                    // aspect locking off.
                    if (IsWidthConfigurable() == false)
                        IsLockAspectEnabled = false;
                    return ImageWidthParameter.ValueWithScaleAndUnit;
                }
                else return this.GetZeroString();
            }
            set
            {
                if (ImageWidthParameter != null)
                {
                    if (ImageWidthParameter.ValueWithScaleAndUnit != value)
                    {
                        ImageWidthParameter.ValueWithScaleAndUnit = value;

                        if ((!ImageWidthParameter.ValueWithScaleAndUnit.IsDouble()) ||
                            (!ImageHeightParameter.ValueWithScaleAndUnit.IsDouble()))
                            IsLockAspectEnabled = false;

                        OnPropertyChanged("ImageWidth");
                        OnPropertyChanged("ImageHeight");                        
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns null until both a definition and an image symbol exist. A scalable image passes
        /// ScaleXForSymbolInstance as the scale argument; otherwise the argument is null. The
        /// choice is fixed when the parameter is created and is not revisited if SizeScalable
        /// changes later.
        /// </summary>
        public SymbolParameterViewModel ImageWidthParameter
        {
            get
            {
                if ((_imageWidthParameter == null) && (SimpleSymbolDefinition != null))
                {
                    if (ImageSymbol != null)
                    {
                        if (ImageSizeScalable)
                        {
                            _imageWidthParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition,
                                ImageSymbol.SizeX, this.GetZeroString(), ScaleXForSymbolInstance);
                        }
                        else
                        {
                            _imageWidthParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition,
                                ImageSymbol.SizeX, this.GetZeroString(), null);
                        }
                    }
                }
                return _imageWidthParameter;
            }
        }

        /// <summary>
        /// Wraps the image symbol's X position lazily, with a zero default and no scale.
        /// </summary>
        public SymbolParameterViewModel PositionXParameter
        {
            get
            {
                if ((_positionXParameter == null) && (SimpleSymbolDefinition != null))
                {
                    if (ImageSymbol != null)
                    {
                        _positionXParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition,
                            ImageSymbol.PositionX, this.GetZeroString(), null);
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
                    if (ImageSymbol != null)
                    {
                        _positionYParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition,
                            ImageSymbol.PositionY, this.GetZeroString(), null);
                    }
                }
                return _positionYParameter;
            }
        }

        /// <summary>
        /// Mirrors ImageWidthParameter for SizeY, using ScaleYForSymbolInstance when the image is
        /// scalable.
        /// </summary>
        public SymbolParameterViewModel ImageHeightParameter
        {
            get
            {
                if ((_imageHeightParameter == null) && (SimpleSymbolDefinition != null))
                {
                    if (ImageSymbol != null)
                    {
                        if (ImageSizeScalable)
                        {
                            _imageHeightParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition,
                                ImageSymbol.SizeY, this.GetZeroString(), ScaleYForSymbolInstance);
                        }
                        else
                        {
                            _imageHeightParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition,
                                ImageSymbol.SizeY, this.GetZeroString(), null);
                        }
                    }
                }
                return _imageHeightParameter;
            }
        }

        /// <summary>
        /// Builds a box centred on the origin from the unscaled width and height, then shifts it by
        /// the position. Example: width "4*(((S)+1-1))" strips to "4"; with height "2", position X
        /// "1" and Y "0" this gives x1=-1, x2=3, y1=-1, y2=1, null expressions and false. If either
        /// stripped size is not a plain invariant number, the box is zero and true is returned,
        /// with widthExpr and heightExpr holding the stripped expressions.
        /// </summary>
        protected override bool GetInstanceExtent(out double x1, out double y1, out double x2, out double y2, out string widthExpr, out string heightExpr)
        {
            System.Text.RegularExpressions.Regex scaleRegEx = new System.Text.RegularExpressions.Regex(ImageScaleFilter);
            // Matches against ValueParameter, the raw expression, whereas GetScale reads the
            // scaled ImageHeight text.
            System.Text.RegularExpressions.Match scaleMatch = scaleRegEx.Match(ImageHeightParameter.ValueParameter);
            if (scaleMatch.Success)
            {
                // Cutting the match length off the end is correct here because the pattern is
                // anchored to the end with $.
                heightExpr = ImageHeightParameter.ValueParameter.Substring(0, ImageHeightParameter.ValueParameter.Length - scaleMatch.Value.Length);
            }
            else
            {
                heightExpr = ImageHeightParameter.ValueParameter;
            }


            scaleRegEx = new System.Text.RegularExpressions.Regex(ImageScaleFilter);
            scaleMatch = scaleRegEx.Match(ImageWidthParameter.ValueParameter);
            if (scaleMatch.Success)
            {
                widthExpr = ImageWidthParameter.ValueParameter.Substring(0, ImageWidthParameter.ValueParameter.Length - scaleMatch.Value.Length);
            }
            else
            {
                widthExpr = ImageWidthParameter.ValueParameter;
            }
            double width;
            double height;           

            if ((double.TryParse(widthExpr, NumberStyles.Float, CultureInfo.InvariantCulture, out width) == true) &&
                (double.TryParse(heightExpr, NumberStyles.Float, CultureInfo.InvariantCulture, out height) == true))
            {
                x1 = -(width / 2);
                x2 = (width / 2);
                y1 = -(height / 2);
                y2 = (height / 2);
                
                // A non-numeric position is ignored, which leaves the box centred on the origin
                // along that axis.
                if (PositionXParameter.ValueParameter.IsDouble())
                {
                    x1 = x1 + PositionXParameter.ValueParameter.ToDouble();
                    x2 = x2 + PositionXParameter.ValueParameter.ToDouble();
                }
                if(PositionYParameter.ValueParameter.IsDouble())
                {
                   
                    y1 = y1 + PositionYParameter.ValueParameter.ToDouble();
                    y2 = y2 + PositionYParameter.ValueParameter.ToDouble();
                }
                widthExpr = null;
                heightExpr = null;
                return false;
            }
            x1 = x2 = y1 = y2 = 0.0;
            return true;
        }
        
        /// <summary>
        /// Reports group 1 of each size's suffix, or "1.0" where a size has no suffix. Returns true
        /// when at least one size carries a suffix. Reads ImageHeight and ImageWidth, the scaled
        /// text with unit, rather than the raw parameter expressions.
        /// </summary>
        protected override bool GetScale(out string scaleX, out string scaleY)
        {
            bool hasMatch = false;
            System.Text.RegularExpressions.Regex scaleRegEx = new System.Text.RegularExpressions.Regex(ImageScaleFilter);
            System.Text.RegularExpressions.Match scaleMatch = scaleRegEx.Match(ImageHeight);
            if (scaleMatch.Success)
            {
                scaleY = scaleMatch.Groups[1].Value;
                hasMatch = true;
            }
            else
                scaleY = "1.0";
            scaleRegEx = new System.Text.RegularExpressions.Regex(ImageScaleFilter);
            scaleMatch = scaleRegEx.Match(ImageWidth);
            if (scaleMatch.Success)
            {
                scaleX = scaleMatch.Groups[1].Value;
                hasMatch = true;
            }
            else
                scaleX = "1.0";
            return hasMatch;
        }

        /// <summary>
        /// Applies the new scale to the height only. A numeric height is multiplied: "10" with
        /// "1.5" becomes "15". If either the height or the scale is not numeric, the height's
        /// suffix is replaced with one built from the scale. Writing through ImageHeight raises
        /// both notifications and may turn off aspect locking.
        /// </summary>
        internal override void DoSetNewScale(string scale)
        {
            double scaleChange;
            if (double.TryParse(scale, NumberStyles.Float, CultureInfo.InvariantCulture, out scaleChange))
            {
                double width;
                if (double.TryParse(ImageHeight, NumberStyles.Float, CultureInfo.InvariantCulture, out width))
                {                    
                    ImageHeight = (width * scaleChange).ToString(CultureInfo.InvariantCulture);
                }
                else
                {                    
                    ImageHeight = SetScaleWithMagic(ImageHeight, scale);
                }
            }    
            else
            {
                ImageHeight = SetScaleWithMagic(ImageHeight, scale);
            }
        }

        /// <summary>
        /// Scales the height and the Y position by the same factor, so the image keeps its place
        /// relative to the origin: height "10" and position "4" with scale "0.5" become "5" and
        /// "2". Each value falls back to the suffix form on its own when it is not numeric, and
        /// both fall back when the scale is not numeric.
        /// </summary>
        internal override void DoScaleGeometryHeight(string scale)
        {
            double scaleChange;
            if (double.TryParse(scale, NumberStyles.Float, CultureInfo.InvariantCulture, out scaleChange))
            {
                double height;
                if (double.TryParse(ImageHeight, NumberStyles.Float, CultureInfo.InvariantCulture, out height))
                {                    
                    ImageHeight = (height * scaleChange).ToString(CultureInfo.InvariantCulture);
                }
                else
                {                    
                    ImageHeight = SetScaleWithMagic(ImageHeight, scale);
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
                ImageHeight = SetScaleWithMagic(ImageHeight, scale);
                PositionYParameter.ValueParameter = SetScaleWithMagic(PositionYParameter.ValueParameter, scale);
            }
        }

        /// <summary>
        /// Same as DoScaleGeometryHeight, applied to the width and the X position.
        /// </summary>
        internal override void DoScaleGeometryWidth(string scale)
        {
            double scaleChange;
            if (double.TryParse(scale, NumberStyles.Float, CultureInfo.InvariantCulture, out scaleChange))
            {
                double width;
                if (double.TryParse(ImageWidth, NumberStyles.Float, CultureInfo.InvariantCulture, out width))
                {                    
                    ImageWidth = (width * scaleChange).ToString(CultureInfo.InvariantCulture);
                }
                else
                {                    
                    ImageWidth = SetScaleWithMagic(ImageWidth, scale);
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
            }
            
            else
            {
                ImageWidth = SetScaleWithMagic(ImageWidth, scale);
                PositionXParameter.ValueParameter = SetScaleWithMagic(PositionXParameter.ValueParameter, scale);
            }
        }        

        /// <summary>
        /// Drops any trailing suffix and appends a new one, so repeated scaling replaces the factor
        /// rather than stacking it. Example: "2.5" with "S" gives "(2.5)*(((S)+1-1))". That result
        /// with "T" strips back to "(2.5)" and gives "((2.5))*(((T)+1-1))".
        /// </summary>
        private string SetScaleWithMagic(string original, string newScale)
        {
            string retVal;            
            System.Text.RegularExpressions.Regex scaleRegEx = new System.Text.RegularExpressions.Regex(ImageScaleFilter);
            System.Text.RegularExpressions.Match scaleMatch = scaleRegEx.Match(original);
            if (scaleMatch.Success)
            {                
                retVal = original.Substring(0, original.Length - scaleMatch.Value.Length);
            }
            else
            {
                retVal = original;
            }
        
            return string.Format("({0})*((({1})+1-1))", retVal, newScale);            
        }        
    }
}
