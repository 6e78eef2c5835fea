/*
 * Tests two services of the DWG-bound feature source cache against the host's drawings and
 * resource service. GetDwgBoundForGlobal maps an id carrying the $topobase_global_fs_id$ marker to
 * the plain Library id when the active drawing holds that source, and gives null otherwise. Later
 * lookups follow drawing and resource events. The undo history manager is judged by what it prints
 * to the console while Record runs with true and then false for a source.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.Provider.FDO.DwgBoundFeatureSourceCache;
using Autodesk.Map.IM.GwsInterface;
using OSGeo.MapGuide;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Host = CadHost.Host;

namespace Tests.DwgBoundCache
{
    public class DwgBoundFeatureSourceCacheTests
    {
        private const string Water = "Library://Water.FeatureSource";
        private const string GlobalWater = "Library://$topobase_global_fs_id$Water.FeatureSource";
        /// <summary>
        /// Start of the message printed when clearing undo information fails; ClearingFailure
        /// counts how often it appears.
        /// </summary>
        private const string Unable = "Unable to clear undo information";

        private static AcMapResourceService Resources => (AcMapResourceService)AcMapServiceFactory.GetService(MgServiceType.ResourceService);

        private static IFeatureSourceIdentifierCache Cache => FeatureSourceIdentifierCacheFactory.Instance;

        /// <summary>A new active drawing holding the Water feature source.</summary>
        private static Document DrawingWithWater()
        {
            // The tests rely on the added document becoming active, so Water is set in this
            // drawing's resource service.
            Document drawing = Application.DocumentManager.Add("");
            Resources.SetResource(new MgResourceIdentifier(Water), new MgByteReader("<FeatureSource/>", "text/xml"), null);
            return drawing;
        }

        /// <summary>What the undo history manager reports on the console (debug builds) while the calls run.</summary>
        private static string ConsoleOf(Action calls)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            // Console.Out is restored in finally, so a throwing call does not leave the output
            // captured.
            try { calls(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void GlobalIdGivesTheActiveDrawingsBoundSourceOrNull()
        {
            DrawingWithWater();
            Assert.Equal(Water, Cache.GetDwgBoundForGlobal(GlobalWater));
            Assert.Equal(Water, Cache.GetDwgBoundForGlobal(GlobalWater));
            Assert.Null(Cache.GetDwgBoundForGlobal("Library://$topobase_global_fs_id$Sewer.FeatureSource"));
        }

        [Fact]
        public void ServiceErrorWithoutActiveDrawingGivesNull()
        {
            Document drawing = DrawingWithWater();
            // With no active drawing the service call fails, and the cache turns the failure into
            // null.
            Application.DocumentManager.MdiActiveDocument = null;
            try
            {
                Assert.Null(Cache.GetDwgBoundForGlobal(GlobalWater));
            }
            finally
            {
                Application.DocumentManager.MdiActiveDocument = drawing;
            }
            // The lookup succeeds once the drawing is back, so the failed lookup was not kept as a
            // null answer.
            Assert.Equal(Water, Cache.GetDwgBoundForGlobal(GlobalWater));
        }

        [Fact]
        public void ResourceAndDrawingEventsMakeTheNextLookupAskAgain()
        {
            DrawingWithWater();
            Assert.Equal(Water, Cache.GetDwgBoundForGlobal(GlobalWater));

            // NEW makes an empty drawing active, and Water is not found there.
            Host.Run(new StringReader("NEW\n"));
            Assert.Null(Cache.GetDwgBoundForGlobal(GlobalWater));

            // Creating Water in the new drawing, here with no content, is enough for the next
            // lookup to find it.
            Resources.SetResource(new MgResourceIdentifier(Water), null, null);
            Assert.Equal(Water, Cache.GetDwgBoundForGlobal(GlobalWater));

            Resources.DeleteResource(new MgResourceIdentifier(Water));
            Assert.Null(Cache.GetDwgBoundForGlobal(GlobalWater));

            // Closing the new drawing activates the one that holds Water again.
            Host.Run(new StringReader("CLOSE\n"));
            Assert.Equal(Water, Cache.GetDwgBoundForGlobal(GlobalWater));
        }

        [Fact]
        public void EndOfARecordedChangeClearsTheModelsUndoInformation()
        {
            Document drawing = Application.DocumentManager.Add("");
            // A SQLite file and a connection to it give a real model, which the layer below ties
            // to the drawing's map. Clearing then succeeds, so nothing is printed.
            var sqlite = ConnectionIdentifier.Create<ConnectionIdentifier.SQLite>();
            sqlite.FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sqlite");
            File.Create(sqlite.FileName).Dispose();
            var connection = new TBConnection(sqlite) { DocumentName = "Water:Net" };
            GwsDataConnect.ConnectFeatureSource(connection, true);
            AcMapMap.GetMap(drawing.Database).GetLayers().Add(
                new AcMapLayer("PIPE", new MgResourceIdentifier("Library://PIPE.LayerDefinition"), connection.FeatureSource, "Default:PIPE"));

            IUndoHistoryManager undoHistory = UndoHistoryManagerFactory.CreateInstance();
            var featureSource = new MgResourceIdentifier(connection.FeatureSource);
            Assert.Equal("", ConsoleOf(() =>
            {
                // True followed by false for the same source is the sequence that clears the
                // model's undo information.
                undoHistory.Record(featureSource, true);
                undoHistory.Record(featureSource, false);
            }));
        }

        [Fact]
        public void ClearingFailureIsSwallowedAndResetsTheRecord()
        {
            Application.DocumentManager.Add("");
            IUndoHistoryManager undoHistory = UndoHistoryManagerFactory.CreateInstance();
            var featureSource = new MgResourceIdentifier(Water);
            string output = ConsoleOf(() =>
            {
                // Water belongs to no connected model, so clearing fails. The first false prints
                // the message and resets the record, and the second false finds nothing to clear.
                undoHistory.Record(featureSource, true);
                undoHistory.Record(featureSource, true);
                undoHistory.Record(featureSource, false);
                undoHistory.Record(featureSource, false);
            });
            // Split gives one more piece than there are matches; one message gives two pieces,
            // hence the minus one.
            Assert.Equal(1, output.Split(new[] { Unable }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void EndWithoutRecordAndInternalSourcesClearNothing()
        {
            Application.DocumentManager.Add("");
            IUndoHistoryManager undoHistory = UndoHistoryManagerFactory.CreateInstance();
            Assert.Equal("", ConsoleOf(() =>
            {
                // A false with nothing recorded clears nothing. The true records for the global id
                // and the bare $topobase id leave nothing for the final false on Water either.
                undoHistory.Record(new MgResourceIdentifier(Water), false);
                undoHistory.Record(new MgResourceIdentifier(GlobalWater), true);
                undoHistory.Record(new MgResourceIdentifier("Library://$topobase"), true);
                undoHistory.Record(new MgResourceIdentifier(Water), false);
            }));
        }
    }
}
