/*
 * Checks the display model that DefaultDisplayModelCreator builds from the Town workspace of
 * TownFixture. The model has a single map in meters. It has one layer per drawable class, in
 * dictionary order, styled to suit the class's geometry type. Each topic caption gets one layer
 * group, and the layers share the document's feature source. The second test adds a layer for a
 * class later and expects it to join a group the creator made. Each test builds its own fixture in
 * a using block, so the application is disposed when the test ends.
 */
using System.Linq;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Xunit;

namespace Tests.DisplayModelManagement
{
    [Collection("Framework start")]
    public class DefaultDisplayModelCreatorTests
    {
        [Fact]
        public void WorkspaceBecomesOneMapWithAStyledLayerPerDrawableClassGroupedByTopic()
        {
            using (var town = new TownFixture())
            {
                // Create receives only the settings and the workspace. The expected order ROAD,
                // PARCEL, POLE, PARCEL_LBL matches the IDs of those classes in the fixture's
                // TB_DICTIONARY.
                IDisplayModel model = DefaultDisplayModelCreator.Create(town.Settings, town.Application.Workspace);

                IDisplayModelMap map = Assert.Single(model.Maps);
                Assert.Equal(DisplayModelMapTypeUnits.Meters, map.Definition.Units);
                // The compound class and the intersection's error class get no layer.
                Assert.Equal(new[] { "ROAD", "PARCEL", "POLE", "PARCEL_LBL" }, map.Layers.Select(l => l.FeatureClassName));
                // Every layer object needs a matching entry in the definition's layer array, so
                // the two counts must agree.
                Assert.Equal(map.Layers.Count, map.Definition.DisplayModelMapLayer.Length);

                IDisplayModelMapLayer road = map.Layers[0];
                Assert.Equal("GEOM", road.VectorLayerDefinition.Geometry);
                // ROAD is a Line class, so the first item of its first scale range is a line
                // style; the check reads the first stroke of that style's first rule.
                var stroke = ((LineTypeStyleType)road.VectorLayerDefinition.VectorScaleRange[0].Items[0]).LineRule[0].Items[0];
                Assert.StartsWith("A0", stroke.Color);
                // PARCEL is an Area class and gets an area style.
                Assert.IsType<AreaTypeStyleType>(map.Layers[1].VectorLayerDefinition.VectorScaleRange[0].Items[0]);
                // PARCEL_LBL is a Label class and gets a point style whose label text is the
                // LABEL_TEXT column of its table.
                var label = ((PointTypeStyleType)map.Layers[3].VectorLayerDefinition.VectorScaleRange[0].Items[0]).PointRule[0].Label;
                Assert.Equal("LABEL_TEXT", label.Text);

                // One group per topic caption; the layers of a topic name it.
                Assert.Equal(new[] { "Traffic network", "Cadastre" }, map.Definition.MapLayerGroup.Select(g => g.Name));
                Assert.Equal("Traffic network", map.Layers[2].DisplayModelMapLayerType.MapLayer.Group);
                // PARCEL_LBL has NULL topic fields in the dictionary, so its layer names no group.
                Assert.Null(map.Layers[3].DisplayModelMapLayerType.MapLayer.Group);

                // The document's feature source is shared by its layers.
                Assert.Equal("OSGeo.SQLite", road.FeatureSource.Provider);
                // The File parameter holds the path of the SQLite file that the fixture wrote into
                // its temp folder.
                Assert.EndsWith("Town.sqlite", road.FeatureSource.Parameter.Single(p => p.Name == "File").Value);
                Assert.True(road.IsTopobaseLayer);
            }
        }

        [Fact]
        public void LayerAddedForAClassJoinsTheGroupTheCreatorMadeForItsTopic()
        {
            using (var town = new TownFixture())
            {
                IDisplayModel model = DefaultDisplayModelCreator.Create(town.Settings, town.Application.Workspace);
                IDisplayModelMap map = model.Maps[0];

                // This overload takes a FeatureClass rather than a ready layer definition.
                IDisplayModelMapLayer pole = map.AddLayer(town.FeatureClass("POLE"));

                Assert.Contains(map.Definition.MapLayerGroup, g => g.Name == pole.DisplayModelMapLayerType.MapLayer.Group);
            }
        }
    }
}
