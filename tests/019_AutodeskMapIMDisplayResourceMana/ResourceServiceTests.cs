/*
 * Checks the file-based resource service that maps repository ids onto files below a base folder.
 * It writes, lists, reads and deletes layer resources, writes a display model map from the map of
 * an open AutoCAD drawing, and turns file names into repository ids. A listing returns XML with
 * one ResourceDocument per file. The schema test applies two schemas to a feature source through
 * the AutoCAD Map feature service and checks which of them claims the class.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.ResourceManager;
using OSGeo.MapGuide;
using Xunit;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;

namespace Tests.DisplayResourceManager
{
    public class ResourceServiceTests
    {
        /// <summary>
        /// Each call makes a new folder under the temp path named with a fresh GUID, so no two
        /// calls share one folder.
        /// </summary>
        private static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rs" + Guid.NewGuid().ToString("N"))).FullName;

        [Fact]
        public void ResourcesAreWrittenListedReadAndDeletedBelowTheBaseFolder()
        {
            string folder = NewFolder();
            // The base folder has to exist; a missing one throws, as the end of this test shows.
            var service = new ResourceService(folder);
            var layer = new MgResourceIdentifier("Library://");
            layer.SetPath("Town");
            layer.SetName("ROAD.layer");

            service.SetResource(layer, new MgByteReader("<LayerDefinition/>", "text/xml"), null);

            Assert.True(service.ResourceExists(layer));
            Assert.Equal("<LayerDefinition/>", service.GetResourceContent(layer).ToString());
            // The listing is filtered by file type; the ids it returns may hold backslashes, so
            // these are turned into slashes before comparing.
            XDocument list = XDocument.Parse(service.EnumerateResources(null, FileType.Layer).ToString());
            string id = list.Root.Element("ResourceDocument").Element("ResourceId").Value;
            Assert.EndsWith("ROAD.layer", id.Replace('\\', '/'));
            // A name with a markup character stays one readable entry.
            layer.SetName("Gas & Water.layer");
            service.SetResource(layer, new MgByteReader("<LayerDefinition/>", "text/xml"), null);
            // Parsing turns an escaped ampersand back into &, so the id is compared as plain text.
            Assert.Contains(XDocument.Parse(service.EnumerateResources(null, FileType.Layer).ToString()).Root.Elements("ResourceDocument"),
                d => d.Element("ResourceId").Value.EndsWith("Gas & Water.layer"));
            service.DeleteResource(layer);
            layer.SetName("ROAD.layer");
            // Only layer files were written, and ROAD.layer is still there, so a listing of
            // display models is empty.
            Assert.Empty(XDocument.Parse(service.EnumerateResources(null, FileType.TopobaseDisplayModel).ToString()).Root.Elements());

            // A display model map is written from the map of the drawing in hand.
            var drawing = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Add(null);
            // The new drawing's map gets one layer that points at the Roads layer definition and
            // at Town:ROAD of the Town feature source.
            AcMapMap.GetMap(drawing.Database).GetLayers().Add(new AcMapLayer("Roads", new MgResourceIdentifier("Library://Roads.LayerDefinition"), "Library://Town.FeatureSource", "Town:ROAD"));
            var map = new MgResourceIdentifier("Library://");
            map.SetName("Town.tbdmmap");
            // The source is a map definition id rather than bytes; the map written out lists the
            // drawing's layers by their definition ids, as checked next.
            service.SetResource(map, new MgResourceIdentifier("Library://Session/Town.MapDefinition"), new[] { "Symbols" });
            XDocument written = XDocument.Load(Path.Combine(folder, "Town.tbdmmap"));
            Assert.Equal("Library://Roads.LayerDefinition", written.Root.Element("MapLayer").Element("ResourceId").Value);

            service.DeleteResource(layer);
            // The second delete removes ROAD.layer, so reading it now throws.
            Assert.False(service.ResourceExists(layer));
            Assert.Throws<RMFileNotExistException>(() => service.GetResourceContent(layer));
            Assert.Throws<RMInvalidDirectoryException>(() => new ResourceService(Path.Combine(folder, "missing")));
        }

        [Fact]
        public void FileNamesBecomeResourceIdsOfTheRepository()
        {
            string folder = NewFolder();

            // A file below the base folder gives an id relative to that folder, with a leading
            // slash and forward slashes.
            Assert.Equal("/Town/Town.tbdm", ResourceService.GetResourceIdForDisplayModelFileName(Path.Combine(folder, "Town", "Town.tbdm"), folder));
            string outside = Path.Combine(NewFolder(), "a.tbdm");
            // A file outside the base folder keeps its full path.
            Assert.Equal(outside, ResourceService.GetResourceIdForDisplayModelFileName(outside, folder));
            // A relative file name is refused.
            Assert.Throws<ArgumentException>(() => ResourceService.GetResourceIdForDisplayModelFileName("Town/Town.tbdm", folder));
            // A repository id that starts with / is not taken as an absolute file path.
            Assert.False(ResourceService.IsAbsolutePath("/Models/Town.tbdm"));
        }

        [Fact]
        public void SchemaOfAFeatureClassIsTheOneItsFeatureSourceDescribesForIt()
        {
            var connection = new TBConnection(new SQLite { FileName = Path.Combine(NewFolder(), "town.sqlite") });
            connection.Open();
            var road = new FeatureClass(connection, "ROAD");
            // With no feature source set on the connection, there is no schema name.
            Assert.Null(ResourceService.GetSchemaNameForFeatureClass(road));

            // A unique name keeps schemas applied to other feature sources in the same process out
            // of this check.
            connection.FeatureSource = "Library://Town" + Guid.NewGuid().ToString("N") + ".FeatureSource";
            var featureService = (AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);
            var parcels = new MgFeatureSchema("Cadastre", "");
            parcels.ClassNames.Add("PARCEL");
            var roads = new MgFeatureSchema("Traffic", "");
            roads.ClassNames.Add("ROAD");
            featureService.ApplySchema(new MgResourceIdentifier(connection.FeatureSource), parcels);
            featureService.ApplySchema(new MgResourceIdentifier(connection.FeatureSource), roads);

            // Cadastre is applied first but lists only PARCEL, so the schema for ROAD is Traffic.
            Assert.Equal("Traffic", ResourceService.GetSchemaNameForFeatureClass(road));
            // The SQLite provider may hold industry model layers, while the SHP provider may not.
            Assert.True(ResourceService.MayBeIndustryModelLayer("OSGeo.SQLite"));
            Assert.False(ResourceService.MayBeIndustryModelLayer("OSGeo.SHP"));
        }
    }
}
