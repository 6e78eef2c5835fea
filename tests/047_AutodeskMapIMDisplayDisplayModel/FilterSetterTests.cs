/*
 * Checks how a filter setter writes one filter string into each layer of a model or of a map.
 * Attribute filters are applied first, then combined with AND inside parentheses. A viewport is
 * placed in front, using the layer's own geometry column, and a later viewport replaces the
 * spatial part instead of adding to it. The second test switches one layer to the SHP provider
 * with a SHAPE column and keeps another layer out of the viewport. It then shows that a filter the
 * parser rejects leaves the layers unchanged.
 */
using System.Linq;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Graphic;
using OSGeo.FDO.Filter;
using Xunit;

namespace Tests.DisplayModelManagement
{
    [Collection("Framework start")]
    public class FilterSetterTests
    {
        /// <summary>
        /// Builds a closed ring from (0,0) through (size,0) and (size,size) back to (0,0); the
        /// expected filters spell out these coordinates as WKT.
        /// </summary>
        private static Polygon Square(double size) =>
            new Polygon(new[] { new LinePoint(0, 0), new LinePoint(size, 0), new LinePoint(size, size), new LinePoint(0, 0) });

        [Fact]
        public void TextFiltersAreCombinedAndTheViewportReplacesItsSpatialPart()
        {
            using (var town = new TownFixture())
            {
                IDisplayModel model = DefaultDisplayModelCreator.Create(town.Settings, town.Application.Workspace);
                // This setter covers the whole model; the second test creates one for a single
                // map.
                IFilterSetter setter = FilterSetterFactory.Create(model);

                setter.ApplyFilter("NAME = 'Main'");
                setter.CombineFilter("FID > 3");
                setter.CombineViewportWithAttribute(Square(10));
                // The second viewport, of size 20, replaces the first, so only its coordinates
                // appear in the expected filter.
                setter.CombineViewportWithAttribute(Square(20));

                Assert.All(model.Maps[0].Layers, l => Assert.Equal(
                    "GEOM ENVELOPEINTERSECTS GeomFromText('POLYGON ((0 0, 20 0, 20 20, 0 0))') AND (NAME = 'Main' AND FID > 3)", l.Filter));
            }
        }

        [Fact]
        public void BadFilterChangesNoLayerAndSpatialFiltersKeepToTheLayerGeometry()
        {
            using (var town = new TownFixture())
            {
                IDisplayModel model = DefaultDisplayModelCreator.Create(town.Settings, town.Application.Workspace);
                IDisplayModelMapLayer road = model.Maps[0].Layers[0];
                IDisplayModelMapLayer pole = model.Maps[0].Layers[2];
                road.FeatureSource.Provider = "OSGeo.SHP";
                road.VectorLayerDefinition.Geometry = "SHAPE";
                // With ConfineToViewport false, the pole layer takes no part in the viewport
                // applied below.
                pole.DisplayModelMapLayerType.ConfineToViewport = false;
                IFilterSetter setter = FilterSetterFactory.Create(model.Maps[0]);
                setter.ApplyFilter("FID > 1");

                // "NAME =" is incomplete, so the FDO parser throws, and the filter set by
                // ApplyFilter stays on every layer.
                Assert.Throws<OSGeo.FDO.Common.Exception>(() => setter.CombineFilter("NAME ="));
                setter.ApplyViewport(Square(5), SpatialOperations.SpatialOperations_Intersects);

                // ApplyViewport, unlike CombineViewportWithAttribute, drops the attribute filter:
                // the road layer holds only the spatial condition, written with its own SHAPE
                // column.
                Assert.Equal("SHAPE INTERSECTS GeomFromText('POLYGON ((0 0, 5 0, 5 5, 0 0))')", road.Filter);
                Assert.Equal("FID > 1", pole.Filter);
                // PARCEL keeps its GEOM column, so its spatial filter starts with that name.
                Assert.StartsWith("GEOM INTERSECTS", model.Maps[0].Layers[1].Filter);
            }
        }
    }
}
