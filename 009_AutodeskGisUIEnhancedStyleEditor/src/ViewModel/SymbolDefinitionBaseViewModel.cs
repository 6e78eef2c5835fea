/*
 * An abstract base for symbol-definition view models, built either from a definition object or
 * from a reference string, together with an editor context. Once per type, a static list is made
 * of the XML of each standard point symbol that is a simple definition with exactly one graphic
 * element, that element being a Path. IsStandardPointLineSymbols turns this instance's definition
 * into the same XML form and looks for an exact match in that list. Cloning goes through
 * OnCreateClone, which each subclass supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.StyleEditor;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    public abstract class SymbolDefinitionBaseViewModel : ViewModelBase, ICloneable
    {
        private SymbolDefinitionBase _symbolDef;
        private IStyleEditorContext _context;
        private string _symbolDefinitionReference;
        /// <summary>
        /// Filled once during type initialization, so the standard symbols are enumerated and
        /// serialized only one time.
        /// </summary>
        private static readonly string[] standardPointSymblePath = GetStandardPointSymbolPaths().ToArray();

        public abstract string Name
        {
            get;
        }
        public abstract bool IsEditable
        {
            get;
        }
        public abstract IEnumerable<SimpleSymbolDefinition> SimpleSymbolDefinitions
        {
            get;
        }

        private static IEnumerable<string> GetStandardPointSymbolPaths()
        {
            foreach(var symbolDef in Autodesk.Gis.Utility.StandardSymbols.PointSymbols)
            {
                var xslSymbolDef = symbolDef as SimpleSymbolDefinition;

                // A standard symbol counts only when it is simple and has exactly one graphic
                // element, and that element is a Path.
                if (xslSymbolDef == null || xslSymbolDef.Graphics.GraphicBases.Count != 1)
                    continue;

                var path = xslSymbolDef.Graphics.GraphicBases[0] as ObjectModels.SymbolDefinition.Path;

                if (path == null)
                    continue;

                yield return path.ToXml();
            }
        }

        protected SymbolDefinitionBaseViewModel(SymbolDefinitionBase symbolDef, IStyleEditorContext context)
        {
            _symbolDef = symbolDef;
            _context = context;
        }

        /// <summary>
        /// This constructor leaves the definition null, so IsStandardPointLineSymbols returns false
        /// for a reference-based view model.
        /// </summary>
        protected SymbolDefinitionBaseViewModel(string symbolDefinitionReference, IStyleEditorContext context)
        {
            _context = context;
            _symbolDefinitionReference = symbolDefinitionReference;
        }

        public SymbolDefinitionBase SymbolDefinitionBase
        {
            get
            {
                return _symbolDef;
            }
        }

        public string SymbolDefinitionReference
        {
            get
            {
                return _symbolDefinitionReference;
            }
        }

        public IStyleEditorContext StyleEditorContext
        {
            get
            {
                return _context;
            }
        }

        public bool IsStandardPointLineSymbols
        {
            get
            {
                if (this._symbolDef == null)
                    return false;
                string path = string.Empty;

                // A compound definition gives null here, which leaves path empty, so the result is
                // false.
                var symbolDef = this._symbolDef.Clone() as SimpleSymbolDefinition;

                if(symbolDef != null)
                {
                    if (symbolDef.Graphics.GraphicBases.Count != 1)
                        return false;

                    var symbolonlypath = symbolDef.Graphics.GraphicBases[0] as ObjectModels.SymbolDefinition.Path;
                    if (symbolonlypath != null)
                    {
                        path = symbolonlypath.ToXml();
                    }
                }

                if (string.IsNullOrEmpty(path))
                    return false;
              
                // Matching is exact string equality on the serialized XML, so any difference in
                // the path's XML stops a match.
                foreach (var standardSymbolPath in standardPointSymblePath)
                {
                    if (standardSymbolPath == path)
                    {
                        return true;
                    }
                }

                return false;

            }
        }

        public object Clone()
        {
            // The copy is built by the subclass, so its type and contents depend on that
            // subclass's OnCreateClone.
            var cloned = OnCreateClone();

            return cloned;
        }

        protected abstract SymbolDefinitionBaseViewModel OnCreateClone();
    }
}
