using System.Linq;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.StyleEditor;

namespace Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel
{
    /// <summary>
    /// A symbol instance's override of one symbol parameter.
    /// </summary>
    public class ParameterOverrideViewModel : ViewModelBase
    {
        private readonly Parameter _parameter;

        public ParameterOverrideViewModel(Override parameterOverride, IStyleEditorContext context, SymbolInstanceViewModel instance)
        {
            SimpleSymbolDefinition symbolDef = instance.SimpleSymbolDefinition;
            if (symbolDef != null && symbolDef.Name == parameterOverride.SymbolName)
                _parameter = symbolDef.ParameterDefinition.Parameters.FirstOrDefault(p => p.Identifier == parameterOverride.ParameterIdentifier);
        }

        /// <summary>
        /// The overridden parameter of the instance's symbol; null when the symbol has none of that name.
        /// </summary>
        public Parameter Parameter
        {
            get { return _parameter; }
        }
    }
}
