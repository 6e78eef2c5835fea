using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using OSGeo.MapGuide;
using Xunit;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using CadDocument = Autodesk.AutoCAD.ApplicationServices.Document;
using SysConnection = Autodesk.Map.IM.Data.Sys.SysConnection;

namespace Tests.GraphicsGeneration
{
    [Collection("Framework start")]
    public class GraphicsGenerationTests
    {
        /// <summary>
        /// Starts the framework in the CAD host's product with part 012's plug-in, on the workspace "Town": one document
        /// whose meta table lists a road (line, topic Traffic) and a parcel (area) class.
        /// </summary>
        private static EnterpriseApplication Start(Product product)
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gg" + Guid.NewGuid().ToString("N"))).FullName;
            string file = Path.Combine(folder, "Town.sqlite");
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT, TOPIC_NAME TEXT, TOPIC_CAPTION TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'ROAD', 'Line', 'TRAFFIC', 'Traffic'), (2, 'PARCEL', 'Area', NULL, NULL);
CREATE TABLE ROAD (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE PARCEL (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER);
INSERT INTO TB_JOB VALUES (7, 'Survey 7', 0);";
                    command.ExecuteNonQuery();
                }
            }
            ProductInfo.SetCurrentlyRunningProduct(product);
            var sysConnection = new SysConnection(new SQLite { FileName = ":memory:" });
            var application = new EnterpriseApplication(sysConnection, new[] { typeof(GraphicGeneratorPlugIn).Assembly });
            application.OpenWorkspace("Town");
            sysConnection.Documents.Add("Town", new SQLite { FileName = file });
            application.Documents.CheckIn("Town");
            TBConnection town = application.Documents.Open("Town").Connection;
            town.Jobs.Selected = town.Jobs[7];
            application.Services.GetService<ISettings>().RepositoryPath = Directory.CreateDirectory(Path.Combine(folder, "Repository")).FullName;
            return application;
        }

        private static IGraphicsGenerator DrawTown(EnterpriseApplication application)
        {
            IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
            generator.DisplayModel = DefaultDisplayModelCreator.Create(generator.Settings, application.Workspace);
            generator.ShowProgressBar = false;
            generator.Draw(DrawingOptionsTypes.KeepExistingOpenMaps);
            return generator;
        }

        [Fact]
        public void PlugInRegistersTheGeneratorAndItsDocumentManagerInTheCadHostProductOnly()
        {
            using (EnterpriseApplication application = Start(Product.Desktop))
            {
                IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
                Assert.NotNull(generator);
                Assert.Same(generator.DocumentManager, application.Services.GetService<IDocumentManager>());

                application.PlugIns.OfType<GraphicGeneratorPlugIn>().Single().OnUnload(application, EventArgs.Empty);
                Assert.Null(application.Services.GetService<IGraphicsGenerator>());
            }
            using (EnterpriseApplication application = Start(Product.IndustryModelData))
            {
                Assert.Null(application.Services.GetService<IGraphicsGenerator>());
            }
        }

        [Fact]
        public void DrawPutsTheMapIntoANewDrawingWithALayerPerClassItsGroupAndOneFeatureSource()
        {
            using (EnterpriseApplication application = Start(Product.Desktop))
            {
                var generated = new List<string>();
                IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
                generator.LayerGenerated += (s, e) => generated.Add(e.DisplayModelMapLayer.FeatureClassName);

                DrawTown(application);

                IMapDocument document = (IMapDocument)generator.DocumentManager.GetAssociatedDocument(generator.DisplayModel.Maps[0]);
                Assert.Same(CadApplication.DocumentManager.MdiActiveDocument, document.AutoCadDocument);
                AcMapMap map = document.AssociatedMap;
                Assert.Equal(new[] { "ROAD", "PARCEL" }, map.GetLayers().Select(l => l.Name));
                Assert.Equal(new[] { "ROAD", "PARCEL" }, generated);
                Assert.Equal("Traffic", map.GetLayers()[0].Group.Name);
                Assert.Equal(new[] { "Traffic" }, map.GetLayers().Select(l => l.Group?.Name).Where(n => n != null).Distinct());
                // Both layers read the document's one feature source, stored in the drawing's resources.
                string featureSource = Assert.Single(map.GetLayers().Select(l => l.FeatureSourceId).Distinct());
                Assert.Equal(featureSource, Assert.Single(new FeatureSourceResourceEnumerator()).ResourceIdentifier.ToString());
                Assert.Equal("OSGeo.SQLite.4.2", new FeatureSourceEntry(featureSource).FeatureSourceType.Provider);
                Assert.Equal("Library://ROAD.LayerDefinition", generator.DisplayModel.Maps[0].Layers[0].MapLayerResourceId);
            }
        }
    }
}
