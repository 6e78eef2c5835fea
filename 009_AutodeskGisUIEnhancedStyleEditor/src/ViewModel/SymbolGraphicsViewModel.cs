/*
 * Presents one graphic of a simple symbol as a symbol instance view model, found by its index in
 * the graphics list of the parent's symbol definition. The symbol instance and editor context also
 * come from the parent. Create picks the text, image or path subclass from the graphic's runtime
 * type. TextSymbol, PathSymbol and ImageSymbol then tell which kind it is, with the other two
 * null. Font height, line weight and path scales are parameter view models built on first read and
 * reused after that, and SimplifyExpression strips parentheses that enclose a whole expression.
 */
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.ExpressionEditor;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    /// <summary>
    /// One graphic, by its index, of the simple symbol that the parent instance view model shows.
    /// </summary>
    public abstract class SymbolGraphicsViewModel : SymbolInstanceViewModel
    {
        /// <summary>
        /// Supplies the simple symbol definition; the base constructor takes the symbol instance
        /// and context from it.
        /// </summary>
        private readonly SymbolInstanceViewModel _parentInstance;
        /// <summary>
        /// Must stay a valid index into the parent's graphics list, because Graphic looks it up
        /// again on every read.
        /// </summary>
        private readonly int _graphicsIndex;
        private SymbolParameterViewModel _fontHeight;
        private SymbolParameterViewModel _lineWeight;
        private SymbolParameterViewModel _pathScaleXParameter;
        private SymbolParameterViewModel _pathScaleYParameter;

        /// <summary>
        /// The protected base constructor adds no sub-symbols, so the inherited configurable,
        /// extent and scale walks find no children unless a subclass overrides them.
        /// </summary>
        protected SymbolGraphicsViewModel(SymbolInstanceViewModel instance, int graphicsIndex)
            : base(instance)
        {
            _parentInstance = instance;
            _graphicsIndex = graphicsIndex;
        }

        /// <summary>
        /// The view model for the kind of graphic at the index: text, image or path.
        /// </summary>
        public static SymbolGraphicsViewModel Create(SymbolInstanceViewModel instance, int graphicsIndex)
        {
            // Any graphic that is neither Text nor Image gets a path view model.
            GraphicBase graphic = instance.SimpleSymbolDefinition.Graphics.GraphicBases[graphicsIndex];
            if (graphic is Text)
                return new TextGraphicViewModel(instance, graphicsIndex);
            if (graphic is Image)
                return new ImageGraphicViewModel(instance, graphicsIndex);
            return new PathGraphicViewModel(instance, graphicsIndex);
        }

        public SymbolInstanceViewModel ParentInstance
        {
            get { return _parentInstance; }
        }

        public override SimpleSymbolDefinition SimpleSymbolDefinition
        {
            get { return _parentInstance.SimpleSymbolDefinition; }
        }

        private GraphicBase Graphic
        {
            // Each read goes through the parent's definition, so the graphic itself is never held
            // here.
            get { return SimpleSymbolDefinition.Graphics.GraphicBases[_graphicsIndex]; }
        }

        internal override Text TextSymbol
        {
            get { return Graphic as Text; }
        }

        internal override Path PathSymbol
        {
            get { return Graphic as Path; }
        }

        internal override Image ImageSymbol
        {
            get { return Graphic as Image; }
        }

        /// <summary>
        /// The text's font height, which follows the instance's Y scale; null for other graphics.
        /// </summary>
        public SymbolParameterViewModel FontHeight
        {
            get
            {
                // Built once, from the Height expression as it stands at the first read. The
                // instance's Y scale is passed, so ValueWithScaleAndUnit shows the height
                // multiplied by it: a height of 2 with Y scale 1.5 shows as 3.
                if (_fontHeight == null && TextSymbol != null)
                    _fontHeight = new SymbolParameterViewModel(this, SimpleSymbolDefinition, TextSymbol.Height, this.GetZeroString(), ScaleYForSymbolInstance);
                return _fontHeight;
            }
        }

        /// <summary>
        /// The path's line weight; null for other graphics.
        /// </summary>
        public SymbolParameterViewModel LineWeight
        {
            get
            {
                // No instance scale is passed, so the weight is shown as stored.
                if (_lineWeight == null && PathSymbol != null)
                    _lineWeight = new SymbolParameterViewModel(this, SimpleSymbolDefinition, PathSymbol.LineWeight, this.GetZeroString(), null);
                return _lineWeight;
            }
        }

        public SymbolParameterViewModel PathScaleXParameter
        {
            get
            {
                // The view model uses 1.0 when the path's X scale expression is empty; like the
                // weight, it is shown without the instance's scale.
                if (_pathScaleXParameter == null && PathSymbol != null)
                    _pathScaleXParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition, PathSymbol.ScaleX, "1.0", null);
                return _pathScaleXParameter;
            }
        }

        public SymbolParameterViewModel PathScaleYParameter
        {
            get
            {
                if (_pathScaleYParameter == null && PathSymbol != null)
                    _pathScaleYParameter = new SymbolParameterViewModel(this, SimpleSymbolDefinition, PathSymbol.ScaleY, "1.0", null);
                return _pathScaleYParameter;
            }
        }

        /// <summary>
        /// Values that move with the graphic's height when the height is changed by the given scale.
        /// </summary>
        protected virtual void SetHeightCoupledParameters(string scaleHeight)
        {
        }

        /// <summary>
        /// Drops whitespace and parentheses that enclose the whole expression: " ((2)) " gives "2".
        /// </summary>
        protected string SimplifyExpression(string expression)
        {
            // A null expression is treated as empty and gives an empty result.
            string simplified = (expression ?? string.Empty).Trim();
            // Strips only when the first parenthesis closes at the very end. So "((2))" loses both
            // pairs, but "(1)+(2)" stays whole, because its first parenthesis closes at index 2.
            // The length check leaves a lone "(" alone.
            while (simplified.Length > 1 && simplified[0] == '(' && ClosingParenthesis(simplified, 0) == simplified.Length - 1)
                simplified = simplified.Substring(1, simplified.Length - 2).Trim();
            return simplified;
        }

        private static int ClosingParenthesis(string expression, int open)
        {
            // Counts depth from the opening parenthesis and returns the index where it drops back
            // to zero: 4 for "((a))" from 0. It returns -1 when the string ends first, which also
            // stops the stripping.
            int depth = 0;
            for (int i = open; i < expression.Length; i++)
            {
                if (expression[i] == '(')
                    depth++;
                else if (expression[i] == ')' && --depth == 0)
                    return i;
            }
            return -1;
        }
    }
}
