/*
 * Builds a tree of view models for a symbol instance of a style rule. The public constructor asks
 * the definition factory for the instance's inline or referenced definition and adds one
 * sub-symbol view model per simple symbol in it. The protected constructor makes parts that share
 * the parent's instance and context but have no children. Queries such as whether height or width
 * can be set, and the instance's extent, combine the answers of the sub-symbols. Scale changes are
 * passed down to every child in the same way.
 */
using System;
using System.Collections.ObjectModel;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.ExpressionEditor;
using Autodesk.Gis.UI.StyleEditor;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    /// <summary>
    /// A symbol instance of a style rule. Its sub-symbols are one view model per simple symbol that its definition,
    /// inline or referenced, draws; those in turn hold one view model per graphic. Size changes go down this tree.
    /// </summary>
    public class SymbolInstanceViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared by every view model in the tree: parts copy this reference from their parent.
        /// </summary>
        private readonly SymbolInstance _symbolInstance;
        private readonly IStyleEditorContext _context;
        private readonly ObservableCollection<ParameterOverrideViewModel> _parameterOverrides = new ObservableCollection<ParameterOverrideViewModel>();
        /// <summary>
        /// The children; only the public constructor fills it, so parts made by the protected
        /// constructor keep it empty.
        /// </summary>
        private readonly ObservableCollection<SymbolInstanceViewModel> _subSymbolDefinitions = new ObservableCollection<SymbolInstanceViewModel>();
        /// <summary>
        /// Aspect lock starts on for every view model, parts included.
        /// </summary>
        private bool _isLockAspectEnabled = true;

        public SymbolInstanceViewModel(SymbolInstance instance, IStyleEditorContext context)
        {
            _symbolInstance = instance;
            _context = context;

            // An inline definition wins; the resource id is used only when the instance has none.
            SymbolDefinitionBaseViewModel definition = instance.SymbolDefinition != null
                ? SymbolDefinitionViewModelFactory.CreateViewModel(instance.SymbolDefinition, context)
                : SymbolDefinitionViewModelFactory.CreateViewModel(instance.ResourceId, context);
            // When the factory returns null, the instance gets no sub-symbols, so the configurable
            // queries answer false and the extent is all zero.
            if (definition != null)
            {
                foreach (SimpleSymbolDefinition symbolDef in definition.SimpleSymbolDefinitions)
                    _subSymbolDefinitions.Add(new SubSymbolInstanceViewModel(this, symbolDef));
            }
        }

        /// <summary>
        /// A part of the given instance: it shares that instance's symbol instance and editor context.
        /// </summary>
        protected SymbolInstanceViewModel(SymbolInstanceViewModel instance)
        {
            // Only these two are taken from the parent; the aspect lock, overrides and children
            // start fresh.
            _symbolInstance = instance.Instance;
            _context = instance.StyleEditorContext;
        }

        public SymbolInstance Instance
        {
            get { return _symbolInstance; }
        }

        public IStyleEditorContext StyleEditorContext
        {
            get { return _context; }
        }

        public ObservableCollection<ParameterOverrideViewModel> ParameterOverrides
        {
            get { return _parameterOverrides; }
        }

        public ObservableCollection<SymbolInstanceViewModel> SubSymbolDefinitions
        {
            get { return _subSymbolDefinitions; }
        }

        /// <summary>
        /// The inline simple definition; null for a compound or referenced one, whose parts are the sub-symbols.
        /// </summary>
        public virtual SimpleSymbolDefinition SimpleSymbolDefinition
        {
            // Null when the definition is compound, referenced only by id, or absent.
            get { return _symbolInstance.SymbolDefinition as SimpleSymbolDefinition; }
        }

        /// <summary>
        /// Null at this level; a graphic view model returns its graphic when it is of this kind.
        /// </summary>
        internal virtual Text TextSymbol
        {
            get { return null; }
        }

        internal virtual Path PathSymbol
        {
            get { return null; }
        }

        internal virtual Image ImageSymbol
        {
            get { return null; }
        }

        public virtual LineUsage LineUsage
        {
            // Each usage is null when the instance has no inline simple definition.
            get { return SimpleSymbolDefinition != null ? SimpleSymbolDefinition.LineUsage : null; }
        }

        public virtual PointUsage PointUsage
        {
            get { return SimpleSymbolDefinition != null ? SimpleSymbolDefinition.PointUsage : null; }
        }

        public virtual AreaUsage AreaUsage
        {
            get { return SimpleSymbolDefinition != null ? SimpleSymbolDefinition.AreaUsage : null; }
        }

        public string ScaleXForSymbolInstance
        {
            get { return _symbolInstance.ScaleX; }
        }

        public string ScaleYForSymbolInstance
        {
            get { return _symbolInstance.ScaleY; }
        }

        /// <summary>
        /// Whether width and height change together.
        /// </summary>
        public bool IsLockAspectEnabled
        {
            get { return _isLockAspectEnabled; }
            set
            {
                // Notifies only on a real change, so setting the same value raises no event.
                if (_isLockAspectEnabled != value)
                {
                    _isLockAspectEnabled = value;
                    OnPropertyChanged("IsLockAspectEnabled");
                }
            }
        }

        public virtual bool IsHeightEnabled
        {
            get { return IsHeightConfigurable(); }
        }

        public virtual bool IsWidthEnabled
        {
            get { return IsWidthConfigurable(); }
        }

        /// <summary>
        /// True as soon as any sub-symbol says so; with no sub-symbols, false.
        /// </summary>
        public virtual bool IsHeightConfigurable()
        {
            foreach (SymbolInstanceViewModel svm in SubSymbolDefinitions)
            {
                if (svm.IsHeightConfigurable())
                    return true;
            }
            return false;
        }

        public virtual bool IsWidthConfigurable()
        {
            foreach (SymbolInstanceViewModel svm in SubSymbolDefinitions)
            {
                if (svm.IsWidthConfigurable())
                    return true;
            }
            return false;
        }

        public virtual bool AllowChangeSymbol
        {
            get { return true; }
        }

        /// <summary>
        /// True for a single graphic other than a path.
        /// </summary>
        public virtual bool NotPathOrSubSymbols
        {
            // Text and image graphics have no path and no sub-symbols, so they give true; a path
            // graphic or an instance with children gives false.
            get { return PathSymbol == null && SubSymbolDefinitions.Count == 0; }
        }

        /// <summary>
        /// The union of the sub-symbols' extents. When one of them is sized by an expression, the result is true with
        /// zero coordinates and that expression.
        /// </summary>
        protected virtual bool GetInstanceExtent(out double x1, out double y1, out double x2, out double y2, out string widthExpr, out string heightExpr)
        {
            // Starts at the extreme values so the first child's box replaces them: boxes
            // (0,0)-(2,1) and (1,-1)-(3,2) give (0,-1)-(3,2).
            x1 = y1 = double.MaxValue;
            x2 = y2 = double.MinValue;
            widthExpr = heightExpr = string.Empty;
            foreach (SymbolInstanceViewModel svm in SubSymbolDefinitions)
            {
                double sx1, sy1, sx2, sy2;
                // Each child writes widthExpr and heightExpr in turn, so after the loop they hold
                // the last child's values.
                if (svm.GetInstanceExtent(out sx1, out sy1, out sx2, out sy2, out widthExpr, out heightExpr))
                {
                    // The first child sized by an expression ends the walk; later children are not
                    // looked at.
                    x1 = y1 = x2 = y2 = 0.0;
                    return true;
                }
                x1 = Math.Min(x1, sx1);
                y1 = Math.Min(y1, sy1);
                x2 = Math.Max(x2, sx2);
                y2 = Math.Max(y2, sy2);
            }
            // Without children the sentinels would come back as the box, so it becomes zero
            // instead.
            if (SubSymbolDefinitions.Count == 0)
                x1 = y1 = x2 = y2 = 0.0;
            return false;
        }

        /// <summary>
        /// The instance's own scale; true when both are plain numbers.
        /// </summary>
        protected virtual bool GetScale(out string scaleX, out string scaleY)
        {
            scaleX = ScaleXForSymbolInstance;
            scaleY = ScaleYForSymbolInstance;
            // IsDouble decides the result; a scale given as an expression makes it false, though
            // both strings are still returned.
            return scaleX.IsDouble() && scaleY.IsDouble();
        }

        /// <summary>
        /// Passes the scale unchanged to every child; a node without children does nothing.
        /// </summary>
        internal virtual void DoSetNewScale(string scale)
        {
            foreach (SymbolInstanceViewModel siv in SubSymbolDefinitions)
                siv.DoSetNewScale(scale);
        }

        /// <summary>
        /// Same walk as the scale above, for height.
        /// </summary>
        internal virtual void DoScaleGeometryHeight(string scale)
        {
            foreach (SymbolInstanceViewModel siv in SubSymbolDefinitions)
                siv.DoScaleGeometryHeight(scale);
        }

        /// <summary>
        /// Same walk as the scale above, for width.
        /// </summary>
        internal virtual void DoScaleGeometryWidth(string scale)
        {
            foreach (SymbolInstanceViewModel siv in SubSymbolDefinitions)
                siv.DoScaleGeometryWidth(scale);
        }
    }
}
