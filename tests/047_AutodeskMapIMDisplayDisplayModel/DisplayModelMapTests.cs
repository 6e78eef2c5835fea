/*
 * Exercises a map's layers and the entries of its definition together. Layers are added,
 * reordered, merged in from another map and removed, and afterwards the layer names must match the
 * definition's entry names in the same order. A second test checks that a cloned model can be
 * changed without touching the source. It also checks that Validate rejects a map whose entries no
 * longer cover its layers.
 */
using System.Linq;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Xunit;

namespace Tests.DisplayModelManagement
{
    [Collection("Framework start")]
    public class DisplayModelMapTests
    {
        /// <summary>
        /// Builds a vector layer definition for feature "Town:" plus the name, with geometry column
        /// GEOM, and adds it under that name; every layer gets the same remaining arguments.
        /// </summary>
        private static IDisplayModelMapLayer AddLayer(IDisplayModelMap map, string name)
        {
            var definition = new LayerDefinition { Item = new VectorLayerDefinitionType { FeatureName = "Town:" + name, Geometry = "GEOM" } };
            return map.AddLayer(name, definition, null, true, true, false);
        }

        private static string[] Names(IDisplayModelMap map) => map.Layers.Select(l => l.NodeName).ToArray();

        private static string[] DefinitionNames(IDisplayModelMap map) => map.Definition.DisplayModelMapLayer.Select(d => d.MapLayer.Name).ToArray();

        [Fact]
        public void LayersAreAddedMovedMergedAndRemovedWithTheirMapEntries()
        {
            using (var town = new TownFixture())
            {
                IDisplayModel model = DisplayModelFactory.Create(town.Settings);
                IDisplayModelMap map = model.AddMap("Town");
                foreach (string name in new[] { "A", "B", "C", "D" })
                    AddLayer(map, name);

                // Moving C and D with true shifts them up one place ahead of B: A, B, C, D becomes
                // A, C, D, B.
                map.MoveMultipleLayers(new[] { map.Layers[2], map.Layers[3] }, true);
                Assert.Equal(new[] { "A", "C", "D", "B" }, Names(map));

                IDisplayModelMap other = DisplayModelMapFactory.Create(town.Settings);
                AddLayer(other, "E");
                // MergePrepend puts E from the other map in front, giving E, A, C, D, B; removing
                // C then leaves E, A, D, B.
                map.MergePrepend(other);
                map.RemoveLayer(map.Layers.First(l => l.NodeName == "C"));

                Assert.Equal(new[] { "E", "A", "D", "B" }, Names(map));
                // The definition's entries have followed every move, merge and removal in the same
                // order.
                Assert.Equal(Names(map), DefinitionNames(map));
            }
        }

        [Fact]
        public void CloneOfAModelIsIndependentAndValidationChecksLayersAgainstEntries()
        {
            using (var town = new TownFixture())
            {
                IDisplayModel model = DisplayModelFactory.Create(town.Settings);
                IDisplayModelMap map = model.AddMap("Town");
                AddLayer(map, "A");

                // Clone returns object, so the result is cast back to IDisplayModel.
                var clone = (IDisplayModel)model.Clone();
                clone.Maps[0].Layers[0].NodeName = "Renamed";
                clone.Maps[0].RemoveAllLayers();

                Assert.Equal("A", map.Layers[0].NodeName);
                // Maps of the clone refer to the clone, not to the source model.
                Assert.Same(clone, clone.Maps[0].DisplayModel);
                Assert.Empty(clone.Maps[0].Definition.DisplayModelMapLayer);

                // Emptying the entries while the map still holds layer A makes Validate throw.
                map.Definition.DisplayModelMapLayer = new DisplayModelMapLayerType[0];
                Assert.Throws<ValidationException>(() => map.Validate());
            }
        }
    }
}
