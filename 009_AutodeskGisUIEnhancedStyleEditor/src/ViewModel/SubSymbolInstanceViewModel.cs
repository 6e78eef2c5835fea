/*
 * A view model for one simple symbol definition nested inside a parent symbol instance. The
 * constructor passes the parent to the base, then keeps the overrides from the Instance property's
 * ParameterOverrides whose symbol name equals this definition's name and whose parameter
 * identifier matches one of its parameters. It then builds one SymbolGraphicsViewModel per graphic
 * element. Height, width and NotPathOrSubSymbols are enabled only when the parent holds exactly
 * one sub-symbol, and the scaling calls are passed on to every child in SubSymbolDefinitions.
 */
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    public class SubSymbolInstanceViewModel : SymbolInstanceViewModel
    {
        /// <summary>
        /// The parent passed to the constructor, read by the enabled-state properties through its
        /// SubSymbolDefinitions count.
        /// </summary>
        private SymbolInstanceViewModel _instance = null;
        private SimpleSymbolDefinition _symbolDef = null;

        public SubSymbolInstanceViewModel(SymbolInstanceViewModel instance, SimpleSymbolDefinition symbolDef)
            : base(instance)
        {
            _instance = instance;
            _symbolDef = symbolDef;

            // Overrides are matched on two keys, so an override for another symbol, or one naming
            // no parameter of this definition, is never added.
            foreach (ObjectModels.LayerDefinition.Override o in Instance.ParameterOverrides.Overrides)
            {
                if (o.SymbolName == _symbolDef.Name)
                {
                    foreach (ObjectModels.SymbolDefinition.Parameter p in _symbolDef.ParameterDefinition.Parameters)
                    {
                        if (p.Identifier == o.ParameterIdentifier)
                        {
                            ParameterOverrideViewModel pvm = new ParameterOverrideViewModel(o, this.StyleEditorContext, this);
                            // A view model whose Parameter came out null is dropped; the break
                            // leaves only the inner loop, so the remaining overrides are still
                            // checked.
                            if (pvm.Parameter == null)
                                break;

                            ParameterOverrides.Add(pvm);
                            break;
                        }
                    }
                }
            }

            // With no Graphics the sub-symbol list stays empty; otherwise each graphic gets its
            // own child, created from its index (for three graphics the indices are 0, 1 and 2).
            if (_symbolDef.Graphics != null)
            {
                for (int i = 0; i < _symbolDef.Graphics.GraphicBases.Count; i++)
                {
                    SubSymbolDefinitions.Add(SymbolGraphicsViewModel.Create(this, i));
                }
            }
        }

        public override SimpleSymbolDefinition SimpleSymbolDefinition
        {
            get
            {
                return _symbolDef;
            }
        }

        public SymbolInstanceViewModel ParentInstance
        {
            get
            {
                return _instance;
            }
        }

        internal override Text TextSymbol
        {
            get
            {
                // Only the first graphic element is read; the as cast gives null when it is not
                // Text, and the Path and Image getters below work the same way.
                return _symbolDef.Graphics.GraphicBases[0] as Text;
            }
        }

        internal override Path PathSymbol
        {
            get
            {
                return _symbolDef.Graphics.GraphicBases[0] as Path;
            }
        }

        internal override Image ImageSymbol
        {
            get
            {
                return _symbolDef.Graphics.GraphicBases[0] as Image;
            }
        }

        public override bool IsHeightEnabled
        {
            get
            {
                // Example: a parent with two sub-symbols gives false here even if the parent
                // itself allows height.
                return (_instance.SubSymbolDefinitions.Count == 1 && _instance.IsHeightEnabled);
            }
        }

        public override bool IsWidthEnabled
        {
            get
            {
                return (_instance.SubSymbolDefinitions.Count == 1 && _instance.IsWidthEnabled);
            }
        }

        public override bool IsHeightConfigurable()
        {
            // True as soon as any child reports true; with no children the result is false.
            foreach (SymbolInstanceViewModel svm in SubSymbolDefinitions)
            {
                if (svm.IsHeightConfigurable())
                    return true;
            }

            return false;
        }

        public override bool IsWidthConfigurable()
        {
            foreach (SymbolInstanceViewModel svm in SubSymbolDefinitions)
            {
                if (svm.IsWidthConfigurable())
                    return true;
            }

            return false;
        }

        public override bool AllowChangeSymbol
        {
            get
            {
                return false;
            }
        }

        public override bool NotPathOrSubSymbols
        {
            get
            {
                return (_instance.SubSymbolDefinitions.Count == 1 && _instance.NotPathOrSubSymbols);
            }
        }

        /// <summary>
        /// A sub-symbol always reports a scale of 1.0 on both axes and returns false.
        /// </summary>
        protected override bool GetScale(out string scaleX, out string scaleY)
        {
            scaleX = "1.0";
            scaleY = "1.0";
            return false;
        }

        internal override void DoSetNewScale(string scale)
        {
            // The scale string is handed unchanged to every child, and the two geometry methods
            // below do the same.
            foreach (SymbolInstanceViewModel siv in SubSymbolDefinitions)
            {
                siv.DoSetNewScale(scale);
            }
        }

        internal override void DoScaleGeometryHeight(string scale)
        {
            foreach (SymbolInstanceViewModel siv in SubSymbolDefinitions)
            {
                siv.DoScaleGeometryHeight(scale);
            }
        }

        internal override void DoScaleGeometryWidth(string scale)
        {
            foreach (SymbolInstanceViewModel siv in SubSymbolDefinitions)
            {
                siv.DoScaleGeometryWidth(scale);
            }
        }

        public override LineUsage LineUsage
        {
            get
            {
                // Each usage getter returns null when no definition is held, instead of reading
                // through a null reference.
                if (_symbolDef != null)
                    return _symbolDef.LineUsage;
                else
                    return null;
            }
        }

        public override PointUsage PointUsage
        {
            get
            {
                if (_symbolDef != null)
                    return _symbolDef.PointUsage;
                else
                    return null;
            }
        }

        public override AreaUsage AreaUsage
        {
            get
            {
                if (_symbolDef != null)
                    return _symbolDef.AreaUsage;
                else
                    return null;
            }
        }
    }
}
