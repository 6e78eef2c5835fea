/*
 * Picks the view model class for a symbol definition from its runtime type, or wraps a reference
 * string in a referenced-symbol view model.
 */
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.StyleEditor;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    public class SymbolDefinitionViewModelFactory
    {
        public static SymbolDefinitionBaseViewModel CreateViewModel(SymbolDefinitionBase symbolDef, IStyleEditorContext context)
        {
            // Compound is tested first, then simple; any other type, or a null argument, makes the
            // method return null.
            if (symbolDef is CompoundSymbolDefinition)
                return new CompoundSymbolDefinitionViewModel(symbolDef as CompoundSymbolDefinition, context);
            if (symbolDef is SimpleSymbolDefinition)
                return new SimpleSymbolDefinitionViewModel(symbolDef as SimpleSymbolDefinition, context);
            return null;
        }
        
        public static SymbolDefinitionBaseViewModel CreateViewModel(string symbolDefinitionReference, IStyleEditorContext context)
        {
            // No check is made on the reference string, so a view model is returned for any input.
            return new ReferencedSymbolDefinitionViewModel(symbolDefinitionReference, context);
        }
    }
}
