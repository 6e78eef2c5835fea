using System.Linq;
using System.Windows.Forms;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data.Doc;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using Xunit;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.AdvancedGenerateGraphic
{
    [Collection("Framework start")]
    public class GenerateTests
    {
        [Fact]
        public void GenerateDrawsTheDefaultModelFilteredByTheTypedAreaSelectsItsViewportAndZoomsToIt()
        {
            using (var town = new AdvancedTown())
            {
                CadHost.Host.Queue("1002\n");
                string commandLine = AdvancedTown.CommandLine(() =>
                {
                    town.Run(new System.Action<Dialog>[] { d => d.Generate("100", "50", "40", "20") });
                    CadHost.Host.Run(new System.IO.StringReader(string.Empty));
                });

                Viewport viewport = Assert.Single(town.Connection.Viewports.GetPrivateViewports());
                BoundingCube area = viewport.Geometry.Bounds;
                Assert.Equal(new[] { 80.0, 40, 120, 60 }, new[] { area.MinX, area.MinY, area.MaxX, area.MaxY });
                Assert.Equal(viewport.ID, town.Connection.Viewports.SelectedViewport.ID);
                Assert.Equal(viewport.ID, new MapSettings(town.Application.Settings).LastSelectedViewport);
                IDisplayModel model = town.Generator.DisplayModel;
                Assert.All(model.Maps[0].Layers, l => Assert.Equal("GEOM ENVELOPEINTERSECTS GeomFromText('POLYGON ((80 40, 120 40, 120 60, 80 60, 80 40))')", l.Filter));
                AcMapMap map = ((Autodesk.Map.IM.Display.GraphicsGeneration.IMapDocument)town.Generator.DocumentManager.ManagedDocuments.Single()).AssociatedMap;
                Assert.Equal(new[] { "ROAD", "PARCEL" }, map.GetLayers().Select(l => l.Name));
                Assert.Contains("_ZOOM _c 100,50 20", commandLine);
            }
        }
    }
}
