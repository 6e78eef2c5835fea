/*
 * Drives DisplayModelTreeViewData as the display model dialog would, over a TownFixture workspace
 * and its default display model. Load creates the data, builds a view over it, sets the model and
 * then makes that view current. The helpers pick layers by name, replace the selection so that
 * each node's IsSelectedState agrees with SelectedNodes, and read names from map or layer nodes.
 * The tests move, rename, remove and add layers and maps, and check the order shown by the
 * draw-order view, the alphabetical view and the flat Layers list. They also check shift and ctrl
 * selection, the refusal of a null model, and a model loaded after being saved through a
 * repository.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GUI;
using Tests.DisplayModelManagement;
using Xunit;

namespace Tests.DisplayModelGUI
{
    /// <summary>
    /// The display model dialog's tree data (its XAML resource) and views, as the dialog drives them, over the
    /// "Town" workspace's default model: one map "Default map" with the layers ROAD, PARCEL, POLE, PARCEL_LBL.
    /// The dialog itself (WPF) does not run under Mono.
    /// </summary>
    [Collection("Framework start")]
    public class DisplayModelTreeViewDataTests
    {
        /// <summary>
        /// The view factory receives the data because each view is built over it before the model
        /// exists.
        /// </summary>
        private static DisplayModelTreeViewData Load(IDisplayModel model, Func<DisplayModelTreeViewData, DataView> view)
        {
            // As the dialog does: the data (a XAML resource) and the trees' views exist first, then the
            // model is loaded and the active tree's view is made current.
            var data = new DisplayModelTreeViewData();
            DataView dataView = view(data);
            data.DisplayModel = model;
            data.View = dataView;
            return data;
        }

        private static IDisplayModel TownModel(TownFixture town)
        {
            return DefaultDisplayModelCreator.Create(town.Settings, town.Application.Workspace);
        }

        private static LayerNodeData Layer(DisplayModelTreeViewData data, string name)
        {
            // Single throws when a name is missing or repeated, so a test with two layers of the
            // same name cannot use this helper for them.
            return data.Layers.Single(layer => layer.LayerName == name);
        }

        private static void Select(DisplayModelTreeViewData data, params INodeSelected[] nodes)
        {
            // The selection is replaced, not extended, and each node gets both its flag and its
            // place in the list so the two agree.
            data.ClearSelection();
            foreach (INodeSelected node in nodes)
            {
                node.IsSelectedState = true;
                data.SelectedNodes.Add(node);
            }
        }

        private static IEnumerable<string> Names(IEnumerable<INodeSelected> nodes)
        {
            // Any node that is not a MapNodeData is cast to LayerNodeData, so another node kind
            // would throw here.
            return nodes.Select(node => node is MapNodeData ? ((MapNodeData)node).MapName : ((LayerNodeData)node).LayerName);
        }

        [Fact]
        public void EditsInTheDrawOrderViewAreSavedAsANewModelInTheEditedOrder()
        {
            using (var town = new TownFixture())
            {
                IDisplayModel model = TownModel(town);
                DisplayModelTreeViewData data = Load(model, d => new DrawOrderView(d));
                MapNodeData map = data.Maps.Single();
                // With nothing selected the layer list shows every layer.
                Assert.Equal(new[] { "ROAD", "PARCEL", "POLE", "PARCEL_LBL" }, data.LayerSource.Cast<LayerPropertyItem>().Select(item => item.LayerName));

                Select(data, Layer(data, "POLE"));
                // Moving POLE up one place swaps it with PARCEL.
                data.MoveLayersUp(map);
                data.RenameLayer(Layer(data, "ROAD"), "Streets");
                data.RenameMap(map, "Town map");
                // Worked order: ROAD, PARCEL, POLE, PARCEL_LBL becomes ROAD, POLE, PARCEL,
                // PARCEL_LBL after the move, and renaming and removing then give Streets, POLE,
                // PARCEL.
                data.RemoveLayer(Layer(data, "PARCEL_LBL"));

                Assert.Equal(new[] { "Streets", "POLE", "PARCEL" }, Names(data.View.RootNodesData.Single().ChildNodes));
                // Only POLE is selected, so the layer list has one row, which carries the renamed
                // map's name.
                LayerPropertyItem selectedRow = Assert.Single(data.LayerSource.Cast<LayerPropertyItem>());
                Assert.Equal(new[] { "Town map", "POLE" }, new[] { selectedRow.MapName, selectedRow.LayerName });

                IDisplayModel saved = data.SaveToDisplayModel(true);

                IDisplayModelMap savedMap = Assert.Single(saved.Maps);
                // The saved map is a new object; its node names carry the renames, while its
                // feature class names stay those of the original layers.
                Assert.NotSame(model.Maps[0], savedMap);
                Assert.Equal("Town map", savedMap.NodeName);
                Assert.Equal(new[] { "Streets", "POLE", "PARCEL" }, savedMap.Layers.Select(layer => layer.NodeName));
                Assert.Equal(new[] { "ROAD", "POLE", "PARCEL" }, savedMap.Layers.Select(layer => layer.FeatureClassName));
                // The model loaded stays as it was.
                Assert.Equal(new[] { "ROAD", "PARCEL", "POLE", "PARCEL_LBL" }, model.Maps[0].Layers.Select(layer => layer.NodeName));
            }
        }

        [Fact]
        public void EachRunOfSelectedLayersStepsPastOneNeighbourAndARunAtTheEdgeStays()
        {
            using (var town = new TownFixture())
            {
                DisplayModelTreeViewData data = Load(TownModel(town), d => new DrawOrderView(d));
                MapNodeData map = data.Maps.Single();

                Select(data, Layer(data, "ROAD"), Layer(data, "POLE"));
                // Worked order: selected ROAD and POLE each swap with the next layer, so ROAD,
                // PARCEL, POLE, PARCEL_LBL becomes PARCEL, ROAD, PARCEL_LBL, POLE.
                data.MoveLayersDown(map);
                Assert.Equal(new[] { "PARCEL", "ROAD", "PARCEL_LBL", "POLE" }, data.Layers.Select(layer => layer.LayerName));

                // POLE is already last and stays, while ROAD still moves past PARCEL_LBL.
                data.MoveLayersDown(map);
                Assert.Equal(new[] { "PARCEL", "PARCEL_LBL", "ROAD", "POLE" }, data.Layers.Select(layer => layer.LayerName));

                Select(data, Layer(data, "PARCEL"), Layer(data, "ROAD"));
                // PARCEL is first and stays, and ROAD moves up past PARCEL_LBL, which restores the
                // earlier order.
                data.MoveLayersUp(map);
                Assert.Equal(new[] { "PARCEL", "ROAD", "PARCEL_LBL", "POLE" }, data.Layers.Select(layer => layer.LayerName));
                // The draw-order view's children follow the same order as the flat list.
                Assert.Equal(new[] { "PARCEL", "ROAD", "PARCEL_LBL", "POLE" }, Names(data.View.RootNodesData.Single().ChildNodes));
            }
        }

        [Fact]
        public void AlphabeticalViewSortsIgnoringCaseAndAddedLayersJoinTheirMapsDrawOrder()
        {
            using (var town = new TownFixture())
            {
                IDisplayModel model = TownModel(town);
                // A second map with a lower-case name shows that sorting ignores case: beta comes
                // before Default map.
                model.AddMap("beta").AddLayer(town.FeatureClass("POLE"));
                DisplayModelTreeViewData data = Load(model, d => new AlphabeticView(d));
                Assert.Equal(new[] { "beta", "Default map" }, Names(data.View.RootNodesData));
                Assert.Equal(new[] { "PARCEL", "PARCEL_LBL", "POLE", "ROAD" }, Names(data.View.RootNodesData[1].ChildNodes));

                MapNodeData map1 = data.Maps.Single(map => map.MapName == "Default map");
                IDisplayModelMapLayer added = model.Maps[0].AddLayer(town.FeatureClass("PARCEL_LBL"));
                added.NodeName = "labels";
                // The new layer is added to the model first and then given a node through
                // AddLayerToMap, which places it in the draw order.
                data.AddLayerToMap(map1, new LayerNodeData(added, data.LayerSource));
                // After beta is renamed to Zeta, the maps re-sort to Default map, Zeta.
                data.RenameMap(data.Maps.Single(map => map.MapName == "beta"), "Zeta");

                Assert.Equal(new[] { "Default map", "Zeta" }, Names(data.View.RootNodesData));
                // labels sorts first because the comparison ignores case and l comes before P.
                Assert.Equal(new[] { "labels", "PARCEL", "PARCEL_LBL", "POLE", "ROAD" }, Names(data.View.RootNodesData[0].ChildNodes));
                // In the draw order the new layer follows the last layer of its map, before the other map's layers.
                Assert.Equal(new[] { "ROAD", "PARCEL", "POLE", "PARCEL_LBL", "labels", "POLE" }, data.Layers.Select(layer => layer.LayerName));
                // The new layer's property item takes the name of the map it was added to.
                Assert.Equal("Default map", Layer(data, "labels").PropertyItem.MapName);
            }
        }

        [Fact]
        public void ShiftSelectsTheLayersBetweenTwoNodesAcrossMapsAndCtrlOnAMapDropsItsLayers()
        {
            using (var town = new TownFixture())
            {
                IDisplayModel model = TownModel(town);
                model.AddMap("Net").AddLayer(town.FeatureClass("ROAD"));
                DisplayModelTreeViewData data = Load(model, d => new AlphabeticView(d));
                DataView view = data.View;
                MapNodeData map1 = data.Maps.Single(map => map.MapName == "Default map");

                // The default map's layers in view order: PARCEL, PARCEL_LBL, POLE, ROAD; then Net's ROAD.
                LayerNodeData lastOfNet = data.Layers.Last();
                // Shift selection from the last Net layer back to POLE, index 2 of the default
                // map's view order, takes POLE, ROAD and then Net's ROAD.
                view.ShiftKeyDownSelect(lastOfNet, map1.ChildNodes[2]);
                Assert.Equal(new[] { "POLE", "ROAD", "ROAD" }, Names(data.SelectedNodes));
                Assert.Equal(3, data.Layers.Count(layer => layer.IsSelectedState));

                view.CtrlKeyDownSelect(map1);
                Assert.True(map1.IsSelectedState);
                // Ctrl on the map drops the default map's layers from the selection and adds the
                // map itself, which leaves Net's ROAD first.
                Assert.Equal(new[] { "ROAD", "Default map" }, Names(data.SelectedNodes));
                Assert.Same(lastOfNet, data.SelectedNodes[0]);

                // A selected map shows all its layers in the layer list.
                Assert.Equal(5, data.LayerSource.Cast<LayerPropertyItem>().Count());

                // Removing the map also removes its layers from Layers and its node from the
                // selection, which leaves only Net's ROAD.
                data.RemoveMapWithLayers(map1);
                Assert.Equal(new[] { "Net" }, Names(view.RootNodesData));
                Assert.Equal(new[] { "ROAD" }, Names(data.SelectedNodes));
                Assert.Single(data.Layers);
            }
        }

        [Fact]
        public void ANullModelIsRefusedAndTheLoadedOneStays()
        {
            using (var town = new TownFixture())
            {
                DisplayModelTreeViewData data = Load(TownModel(town), d => new DrawOrderView(d));

                // The setter throws before replacing anything, so the four layers and the one map
                // of the loaded model remain.
                Assert.Throws<ArgumentNullException>(() => data.DisplayModel = null);
                Assert.Equal(4, data.Layers.Count);
                Assert.Single(data.View.RootNodesData);
            }
        }

        [Fact]
        public void RepositoryModelFileGivesItsMapAndLayerNodes()
        {
            using (var town = new TownFixture())
            {
                IDisplayModelRepository repository = town.CreateRepository();
                // The model is saved under a repository path and then loaded from the file that
                // this path maps to below RepositoryPath.
                repository.SaveAs(TownModel(town), "/Town/Town.tbdm", false);

                IDisplayModel loaded = repository.Load(Path.Combine(town.RepositoryPath, "Town", "Town.tbdm"));
                InsertableMapNode mapNode = Assert.Single(loaded.Maps.Select(map => new InsertableMapNode(map)));

                Assert.Equal("Default map", mapNode.MapName);
                Assert.Equal(new[] { "ROAD", "PARCEL", "POLE", "PARCEL_LBL" }, mapNode.Layers.Select(layer => layer.LayerName));
                // The first layer's resource id sits beside the model in the /Town folder.
                Assert.Equal("/Town/ROAD.layer", mapNode.Layers[0].Layer.ResourceId);
            }
        }
    }
}
