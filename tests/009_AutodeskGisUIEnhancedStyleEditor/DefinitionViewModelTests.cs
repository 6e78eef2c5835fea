/*
 * Checks SymbolDefinitionViewModelFactory: the view model type it makes for each kind of
 * definition or for a resource id string, how a compound gathers its simple symbols, and when a
 * point symbol counts as standard. Ids are resolved through the symbol library in the
 * EditorContext's UtilityContext.
 */
using System.Linq;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel;
using Autodesk.Gis.Utility;
using Xunit;

namespace Tests.EnhancedStyleEditor
{
    public class DefinitionViewModelTests
    {
        /// <summary>
        /// A definition kind the factory does not handle, used to show that it returns null.
        /// </summary>
        private class OtherDefinition : SymbolDefinitionBase
        {
            public override SymbolDefinitionObject Clone() { return new OtherDefinition(); }
        }

        [Fact]
        public void TheFactoryMakesTheViewModelOfTheDefinitionsKind()
        {
            var context = new EditorContext();

            Assert.IsType<CompoundSymbolDefinitionViewModel>(SymbolDefinitionViewModelFactory.CreateViewModel(new CompoundSymbolDefinition(), context));
            Assert.IsType<SimpleSymbolDefinitionViewModel>(SymbolDefinitionViewModelFactory.CreateViewModel(new SimpleSymbolDefinition(), context));
            // A string is taken as a resource id and gives a referenced view model.
            Assert.IsType<ReferencedSymbolDefinitionViewModel>(SymbolDefinitionViewModelFactory.CreateViewModel("Library://Star", context));
            Assert.Null(SymbolDefinitionViewModelFactory.CreateViewModel(new OtherDefinition(), context));
            Assert.Null(SymbolDefinitionViewModelFactory.CreateViewModel((SymbolDefinitionBase)null, context));
        }

        [Fact]
        public void ACompoundYieldsItsInlineAndReferencedSimpleSymbols()
        {
            var context = new EditorContext();
            var inline = new SimpleSymbolDefinition { Name = "Inline" };
            var shared = new SimpleSymbolDefinition { Name = "Shared" };
            var nested = new CompoundSymbolDefinition { Name = "Nested" };
            nested.SimpleSymbols.Add(new SimpleSymbol { SimpleSymbolDefinition = shared });
            context.UtilityContext.SymbolDefinitions["Library://Nested"] = nested;
            var compound = new CompoundSymbolDefinition { Name = "Compound" };
            // The four entries cover an inline definition with an id, an id alone, an id missing
            // from the library, and neither. The result holds only Inline and Shared, so the last
            // two contribute nothing.
            compound.SimpleSymbols.Add(new SimpleSymbol { SimpleSymbolDefinition = inline, ResourceId = "Library://Nested" });
            compound.SimpleSymbols.Add(new SimpleSymbol { ResourceId = "Library://Nested" });
            compound.SimpleSymbols.Add(new SimpleSymbol { ResourceId = "Library://Missing" });
            compound.SimpleSymbols.Add(new SimpleSymbol());

            var viewModel = SymbolDefinitionViewModelFactory.CreateViewModel(compound, context);

            Assert.Equal(new[] { "Inline", "Shared" }, viewModel.SimpleSymbolDefinitions.Select(s => s.Name));
            Assert.Equal("Nested", SymbolDefinitionViewModelFactory.CreateViewModel("Library://Nested", context).Name);
            // A view model built from a resource id cannot be edited.
            Assert.False(SymbolDefinitionViewModelFactory.CreateViewModel("Library://Nested", context).IsEditable);
        }

        [Fact]
        public void OnlyAnUnchangedStandardPointSymbolIsStandard()
        {
            var context = new EditorContext();
            SimpleSymbolDefinition square = DefaultSymbolizations.CreatePointSymbol();
            // The clone differs only in the first graphic's line weight, which is enough to stop
            // it counting as standard.
            var changed = (SimpleSymbolDefinition)square.Clone();
            ((Path)changed.Graphics.GraphicBases[0]).LineWeight = "0.5";

            Assert.True(SymbolDefinitionViewModelFactory.CreateViewModel(square, context).IsStandardPointLineSymbols);
            Assert.False(SymbolDefinitionViewModelFactory.CreateViewModel(changed, context).IsStandardPointLineSymbols);
            // Neither a rich text symbol nor a referenced id counts as a standard point or line
            // symbol.
            Assert.False(SymbolDefinitionViewModelFactory.CreateViewModel(DefaultSymbolizations.CreateRichTextSymbol(), context).IsStandardPointLineSymbols);
            Assert.False(SymbolDefinitionViewModelFactory.CreateViewModel("Library://Square", context).IsStandardPointLineSymbols);
        }
    }
}
