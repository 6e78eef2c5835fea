/*
 * Runs the style editor's symbol commands on CompositeRuleViewModel rules of each geometry and
 * checks which symbols or labels they add. The symbol commands are created by type name through
 * EditorContext.Command and take the rule as their parameter. AddLabelCommand belongs to the rule
 * itself and takes no parameter.
 */
using System.Linq;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel;
using Xunit;

namespace Tests.EnhancedStyleEditor
{
    public class CommandTests
    {
        [Fact]
        public void AddPointSymbolAddsADefaultPointSymbolInTheRulesSizeContext()
        {
            // MappingUnits is used so the symbol's size context, checked below, can be seen to
            // come from the rule.
            var rule = new CompositeRuleViewModel(GeometryContextType.Point, SizeContext.MappingUnits);

            EditorContext.Command("Commands.AddPointSymbolCommand").Execute(rule);

            SymbolInstance instance = Assert.Single(rule.Symbols);
            Assert.Equal(SizeContext.MappingUnits, instance.SizeContext);
            Assert.Equal(GeometryContextType.Point, instance.GeometryContext);
            Assert.NotNull(((SimpleSymbolDefinition)instance.SymbolDefinition).PointUsage);
        }

        [Fact]
        public void SymbolCommandsAddOnlyToRulesOfAFittingGeometry()
        {
            var point = new CompositeRuleViewModel(GeometryContextType.Point, SizeContext.DeviceUnits);
            var line = new CompositeRuleViewModel(GeometryContextType.Line, SizeContext.DeviceUnits);
            var area = new CompositeRuleViewModel(GeometryContextType.Area, SizeContext.DeviceUnits);

            // Each call pairs a command with a rule of the wrong geometry, or with a parameter
            // that is not a rule; none of them may add anything.
            EditorContext.Command("Commands.AddPointSymbolCommand").Execute(line);
            EditorContext.Command("Commands.AddAreaSymbolCommand").Execute(line);
            EditorContext.Command("Commands.AddLineSymbolCommand").Execute(point);
            EditorContext.Command("Commands.AddLineSymbolCommand").Execute("not a rule");
            Assert.Empty(point.Symbols);
            Assert.Empty(line.Symbols);

            // An area's outline takes a line symbol.
            EditorContext.Command("Commands.AddLineSymbolCommand").Execute(area);
            // Symbols keep the order in which they were added, so index 0 holds the line symbol
            // and index 1 the area symbol.
            EditorContext.Command("Commands.AddAreaSymbolCommand").Execute(area);
            Assert.NotNull(((SimpleSymbolDefinition)area.Symbols[0].SymbolDefinition).LineUsage);
            Assert.NotNull(((SimpleSymbolDefinition)area.Symbols[1].SymbolDefinition).AreaUsage);
        }

        [Fact]
        public void ALineRulesLabelTakesItsAngleFromARotationParameter()
        {
            var rule = new CompositeRuleViewModel(GeometryContextType.Line, SizeContext.DeviceUnits);

            rule.AddLabelCommand.Execute(null);

            SymbolInstance label = Assert.Single(rule.Labels);
            var symbolDef = (SimpleSymbolDefinition)label.SymbolDefinition;
            // On a line rule the label's angle is the expression %ROTATION%, which refers to the
            // symbol's ROTATION parameter, a double that defaults to 0.0.
            Assert.Equal("%ROTATION%", symbolDef.LineUsage.Angle);
            Parameter rotation = symbolDef.ParameterDefinition.Parameters.Single(p => p.Identifier == "ROTATION");
            Assert.Equal("0.0", rotation.DefaultValue);
            Assert.Equal(DataType.Double, rotation.DataType);
            Assert.Contains(symbolDef.ParameterDefinition.Parameters, p => p.Identifier == "VERTICALALIGNMENT");
        }

        [Fact]
        public void AnAreaRuleTakesOneLabelOnly()
        {
            var rule = new CompositeRuleViewModel(GeometryContextType.Area, SizeContext.DeviceUnits);
            int queried = 0;
            // Counts CanExecuteChanged events; across both Execute calls exactly one must be
            // raised, and the second call adds no label.
            rule.AddLabelCommand.CanExecuteChanged += (sender, e) => queried++;

            rule.AddLabelCommand.Execute(null);
            rule.AddLabelCommand.Execute(null);

            SymbolInstance label = Assert.Single(rule.Labels);
            // Unlike a line rule's label, an area label has no line usage.
            Assert.Null(((SimpleSymbolDefinition)label.SymbolDefinition).LineUsage);
            Assert.Equal(1, queried);
        }
    }
}
