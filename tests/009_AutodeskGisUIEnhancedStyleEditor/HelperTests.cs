/*
 * Checks that each sub-symbol view model lists only the overrides whose identifier its own
 * definition declares. Two simple symbols, each with a text graphic whose height is the parameter
 * %H% defaulting to 2, are placed in a compound symbol. The instance then overrides H and W, both
 * under the name First. The view model built over the instance should give First only the H
 * override, give Second none, and feed the overridden value into First's text height.
 */
using System.Linq;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel;
using Xunit;

namespace Tests.EnhancedStyleEditor
{
    public class HelperTests
    {
        [Fact]
        public void ASubSymbolListsOnlyTheOverridesOfItsOwnParameters()
        {
            var first = EditorContext.Symbol(new Text { Height = "%H%" }, new Path { Geometry = "M 0,0 L 1,1" });
            first.Name = "First";
            first.ParameterDefinition.Parameters.Add(new Parameter { Identifier = "H", DefaultValue = "2" });
            var second = EditorContext.Symbol(new Text { Height = "%H%" });
            second.Name = "Second";
            second.ParameterDefinition.Parameters.Add(new Parameter { Identifier = "H", DefaultValue = "2" });
            var compound = new CompoundSymbolDefinition();
            compound.SimpleSymbols.Add(new SimpleSymbol { SimpleSymbolDefinition = first });
            compound.SimpleSymbols.Add(new SimpleSymbol { SimpleSymbolDefinition = second });
            var instance = new SymbolInstance { SymbolDefinition = compound };
            instance.ParameterOverrides.Overrides.Add(new Override { SymbolName = "First", ParameterIdentifier = "H", ParameterValue = "6" });
            // First declares no W parameter, so this override must not appear among First's
            // parameter overrides.
            instance.ParameterOverrides.Overrides.Add(new Override { SymbolName = "First", ParameterIdentifier = "W", ParameterValue = "1" });

            var viewModel = new SymbolInstanceViewModel(instance, new EditorContext());

            var subSymbols = viewModel.SubSymbolDefinitions.Cast<SubSymbolInstanceViewModel>().ToArray();
            Assert.Equal("H", Assert.Single(subSymbols[0].ParameterOverrides).Parameter.Identifier);
            Assert.Empty(subSymbols[1].ParameterOverrides);
            Assert.IsType<TextGraphicViewModel>(subSymbols[0].SubSymbolDefinitions[0]);
            Assert.IsType<PathGraphicViewModel>(subSymbols[0].SubSymbolDefinitions[1]);
            // The text height is "%H%", so First's override value 6 replaces it; Second has no
            // override and keeps its default 2.
            Assert.Equal("6", ((TextGraphicViewModel)subSymbols[0].SubSymbolDefinitions[0]).FontHeight.ValueParameter);
            Assert.Equal("2", ((TextGraphicViewModel)subSymbols[1].SubSymbolDefinitions[0]).FontHeight.ValueParameter);
            // Several sub-symbols: the size is not edited per sub-symbol.
            Assert.False(subSymbols[0].IsHeightEnabled);
        }
    }
}
