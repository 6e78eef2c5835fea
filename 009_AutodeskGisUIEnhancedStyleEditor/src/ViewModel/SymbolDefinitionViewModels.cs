/*
 * Three view models wrap symbol definitions of different kinds, and each exposes the flat sequence
 * of simple symbol definitions beneath it. A simple definition yields itself. A compound one
 * yields its inline simple symbols and expands resource-id entries through the factory. A
 * referenced one resolves its resource id through SymbolizationHelper and hands off to whatever
 * view model the factory builds for the result. Cloning copies the wrapped definition for the
 * editable kinds, but only the reference string for the referenced kind.
 */
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.StyleEditor;
using System;
using System.Collections.Generic;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    public class SimpleSymbolDefinitionViewModel : SymbolDefinitionBaseViewModel
    {
        public SimpleSymbolDefinitionViewModel(SimpleSymbolDefinition symbolDef, IStyleEditorContext context)
            : base(symbolDef, context)
        {
        }

        public override bool IsEditable { get { return true; } }
        public override string Name { get { return SymbolDefinitionBase.Name; } }
        public override IEnumerable<SimpleSymbolDefinition> SimpleSymbolDefinitions
        {
            get
            {
                // Yields exactly one element; because of the as-cast it is null if the wrapped
                // definition is not a SimpleSymbolDefinition.
                yield return (SymbolDefinitionBase as SimpleSymbolDefinition);
            }
        }

        protected override SymbolDefinitionBaseViewModel OnCreateClone()
        {
            // The new view model wraps whatever Clone returns rather than the original definition
            // object, and keeps the same editor context.
            return new SimpleSymbolDefinitionViewModel((SymbolDefinitionBase as SimpleSymbolDefinition).Clone() as SimpleSymbolDefinition, StyleEditorContext);
        }
    }

    public class CompoundSymbolDefinitionViewModel : SymbolDefinitionBaseViewModel
    {
        public CompoundSymbolDefinitionViewModel(CompoundSymbolDefinition symbolDef, IStyleEditorContext context)
            : base(symbolDef, context)
        {
        }

        public override bool IsEditable { get { return true; } }
        public override string Name { get { return SymbolDefinitionBase.Name; } }
        public override IEnumerable<SimpleSymbolDefinition> SimpleSymbolDefinitions
        {
            get
            {
                CompoundSymbolDefinition def = SymbolDefinitionBase as CompoundSymbolDefinition;
                // The iterator is lazy, so each enumeration walks the symbol list again and
                // repeats any factory calls.
                foreach (SimpleSymbol s in def.SimpleSymbols)
                {
                    // An inline definition wins over a resource id; an entry with neither
                    // contributes nothing.
                    if (s.SimpleSymbolDefinition != null)
                        yield return s.SimpleSymbolDefinition;
                    else if (!String.IsNullOrEmpty(s.ResourceId))
                    {
                        // A referenced entry is expanded through its own view model, so a nested
                        // compound or referenced symbol is flattened recursively.
                        SymbolDefinitionBaseViewModel sbase = SymbolDefinitionViewModelFactory.CreateViewModel(s.ResourceId, StyleEditorContext);
                        foreach (var ssymbol in sbase.SimpleSymbolDefinitions)
                            yield return ssymbol;
                    }
                }
            }
        }

        protected override SymbolDefinitionBaseViewModel OnCreateClone()
        {
            return new CompoundSymbolDefinitionViewModel((SymbolDefinitionBase as CompoundSymbolDefinition).Clone() as CompoundSymbolDefinition, StyleEditorContext);
        }
    }

    public class ReferencedSymbolDefinitionViewModel : SymbolDefinitionBaseViewModel
    {
        public ReferencedSymbolDefinitionViewModel(string symbolDefinitionReference, IStyleEditorContext context)
            : base(symbolDefinitionReference, context)
        {
        }

        public override bool IsEditable { get { return false; } }
        /// <summary>
        /// Name resolves the reference on every access rather than caching it.
        /// </summary>
        public override string Name { get { return Autodesk.Gis.Utility.SymbolizationHelper.GetSymbolFromResourceId(StyleEditorContext.UtilityContext, SymbolDefinitionReference).Name; } }
        public override IEnumerable<SimpleSymbolDefinition> SimpleSymbolDefinitions
        {
            get
            {
                SymbolDefinitionBase def = Autodesk.Gis.Utility.SymbolizationHelper.GetSymbolFromResourceId(StyleEditorContext.UtilityContext, SymbolDefinitionReference);
                SymbolDefinitionBaseViewModel sbase = SymbolDefinitionViewModelFactory.CreateViewModel(def, StyleEditorContext);
                // When the factory returns null, the sequence is empty.
                if (sbase != null)
                {
                    foreach (var sdef in sbase.SimpleSymbolDefinitions)
                        yield return sdef;
                }
            }
        }

        protected override SymbolDefinitionBaseViewModel OnCreateClone()
        {
            // The clone shares the reference string only, so both instances resolve the same
            // resource.
            return new ReferencedSymbolDefinitionViewModel(SymbolDefinitionReference, StyleEditorContext);
        }
    }
}
