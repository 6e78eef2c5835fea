/*
 * Runs whole publishes against a SiteConnection and checks what reaches it: the resources stored
 * under the destination folder, the log and its counts. CurrentDrawing opens a drawing in the host
 * and configures it, while Drawings.Configuration covers files that are not opened. A publish goes
 * either through PublishCommand, whose ResultInfoDialog is read from an Application.Idle handler,
 * or through MapPublisher.Instance.AsyncPublish on the worker, with handlers on its events. Every
 * handler is added before the publish and removed in a finally block, because
 * MapPublisher.Instance is used by every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Gis.Map.Publish;
using Autodesk.Gis.Publish;
using Autodesk.MapGuide.Studio.Site;
using Xunit;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Tests.Publish
{
    public class PublishTests
    {
        /// <summary>The current drawing's configuration, with the class renamed, a property hidden and a filter.</summary>
        private static PublishConfiguration CurrentDrawing(SiteConnection site, string folder)
        {
            AcadApplication.DocumentManager.Open(Drawings.Create("Plan"));
            Drawings.ApplySchema(DesignServiceHelper.GetConnectionString(string.Empty));
            var configuration = new PublishConfiguration { Connection = site, DestinationFolder = folder };
            // CreateForCurrentDWG takes the drawing just opened as the current document.
            DWGPublishConfiguration dwg = DWGPublishConfiguration.CreateForCurrentDWG();
            dwg.LoadDefaultConfiguration();
            // Index 0 in both collections works because the drawing holds only Cadastre and its
            // one class, Parcels.
            FeatureClassPublishConfiguration parcels = dwg.SchemaConfigurationCollection[0].FeatureClassConfigurationCollection[0];
            // The rename is what makes the layer Lots.LayerDefinition and its feature name
            // Cadastre:Lots; the filter and the hidden Area are checked later in the layer's XML.
            parcels.Name = "Lots";
            parcels.Filter = "FeatId > 10";
            parcels.PropertyConfigurationCollection.Single(p => p.OriginalName == "Area").IsShown = false;
            configuration.DWGConfigurationCollection.Add(dwg);
            return configuration;
        }

        [Fact]
        public void PublishCommandSendsThePackageOfTheCurrentDrawingToTheSiteAndShowsTheResult()
        {
            SiteConnection site = Drawings.Site();
            PublishConfiguration configuration = CurrentDrawing(site, "Library://Test/");
            string[] labels = null;
            string log = null;
            EventHandler idle = null;
            // The dialog's labels and log have to be read before it closes, because the assertions
            // after Publish use them. The handler removes itself, so later idle events and forms
            // are left alone.
            idle = (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<Autodesk.Gis.Publish.UI.ResultInfoDialog>().FirstOrDefault();
                // Idle fires repeatedly before the dialog exists; until then the handler does
                // nothing.
                if (dialog == null) return;
                Application.Idle -= idle;
                labels = new[] { "lbDWGPublishComplete", "lbFSPublishComplete", "lbLDPublishComplete", "lbMDPublishComplete" }.Select(n => dialog.Controls[n].Text).ToArray();
                log = dialog.Controls["groupBox1"].Controls["textBoxLog"].Text;
                dialog.Close();
            };
            Application.Idle += idle;

            PublishCommand.Publish(configuration);

            Assert.Equal(new[] { "Drawings published: 1", "Feature sources published: 1", "Layers published: 1", "Maps published: 1" }, labels);
            Assert.Contains("Publishing layer Library://Test/Plan/Lots.LayerDefinition", log);
            // These are the four resources of one drawing, all under a subfolder named after the
            // drawing.
            Assert.Equal(new[] { "Library://Test/Plan/Lots.LayerDefinition", "Library://Test/Plan/Plan.FeatureSource", "Library://Test/Plan/Plan.MapDefinition", "Library://Test/Plan/Plan.WebLayout" }, site.Resources.Keys);
            string layer = Drawings.Text(site.Resources["Library://Test/Plan/Lots.LayerDefinition"]);
            Assert.Contains("<FeatureName>Cadastre:Lots</FeatureName>", layer);
            // The filter's ">" is escaped as &gt; in the layer XML.
            Assert.Contains("<Filter>FeatId &gt; 10</Filter>", layer);
            Assert.Contains("<Name>Owner</Name>", layer);
            Assert.DoesNotContain("<Name>Area</Name>", layer);
            Assert.Contains("<ResourceId>Library://Test/Plan/Lots.LayerDefinition</ResourceId>", Drawings.Text(site.Resources["Library://Test/Plan/Plan.MapDefinition"]));
            // The feature source's data holds a config.xml with the new class name, and the
            // drawing file itself is stored under the source's id.
            Assert.Contains("NewName=\"Lots\"", Drawings.Text(site.ResourceData["Library://Test/Plan/Plan.FeatureSource/config.xml"]));
            Assert.True(site.ResourceData.ContainsKey("Library://Test/Plan/Plan.FeatureSource/Plan.dwg"));
        }

        [Fact]
        public void TwoDrawingsArePublishedOnTheWorkerWithACombinedMapAndWebLayout()
        {
            SiteConnection site = Drawings.Site();
            PublishConfiguration configuration = Drawings.Configuration(site, "Library://Multi/", Drawings.Create("North"), Drawings.Create("South"));
            // Combining adds a Default map and web layout at the folder's root alongside each
            // drawing's own, which gives three maps and three web layouts for two drawings.
            configuration.IsMapDefinitionCombined = true;
            PublishLog log = null;
            int progressed = 0;
            var done = new ManualResetEventSlim();
            // Interlocked is used because the progress events can arrive on the worker thread
            // while the test thread reads the count.
            EventHandler<PublishProgressEventArgs> progress = (s, e) => Interlocked.Increment(ref progressed);
            EventHandler<PublishCompleteEventArgs> complete = (s, e) => { log = e.Log; done.Set(); };
            MapPublisher.Instance.PublishProgressed += progress;
            MapPublisher.Instance.PublishComplete += complete;
            try
            {
                AsyncPublish(configuration);
                // Wait gives the worker at most 30 seconds and fails the test if completion never
                // came.
                Wait(done);
            }
            finally
            {
                MapPublisher.Instance.PublishProgressed -= progress;
                MapPublisher.Instance.PublishComplete -= complete;
            }

            Assert.Equal(2, log.DWGsPublished);
            Assert.Equal(3, log.MapsPublished);
            Assert.True(progressed > 0);
            Assert.Equal(new[] { "Library://Multi/North/North.WebLayout", "Library://Multi/South/South.WebLayout", "Library://Multi/Default.WebLayout" }, log.WebLayoutList);
            string map = Drawings.Text(site.Resources["Library://Multi/Default.MapDefinition"]);
            Assert.Contains("<ResourceId>Library://Multi/North/Parcels.LayerDefinition</ResourceId>", map);
            // Both drawings publish a class named Parcels. South's layer takes the name "Parcels
            // (1)" even though it sits in its own folder, and the combined map puts South's layers
            // in a group named after the drawing.
            Assert.Contains("<ResourceId>Library://Multi/South/Parcels (1).LayerDefinition</ResourceId>", map);
            Assert.Contains("<MapLayerGroup><Name>South</Name>", map);
        }

        [Fact]
        public void CancelStopsAtTheNextResourceAndNothingReachesTheSite()
        {
            SiteConnection site = Drawings.Site();
            PublishConfiguration configuration = CurrentDrawing(site, "Library://Cancelled/");
            PublishLog log = null;
            // Cancelling from ResourceAdding stops the publish before the first resource is
            // stored, so the site stays empty and the log records a user cancellation.
            EventHandler<ResourceAddingEventArgs> adding = (s, e) => MapPublisher.Instance.CancelAsyncPublish();
            EventHandler<PublishCompleteEventArgs> complete = (s, e) => log = e.Log;
            MapPublisher.Instance.ResourceAdding += adding;
            MapPublisher.Instance.PublishComplete += complete;
            try
            {
                // There is no Wait here: the assertions read log straight after this call.
                AsyncPublish(configuration);
            }
            finally
            {
                MapPublisher.Instance.ResourceAdding -= adding;
                MapPublisher.Instance.PublishComplete -= complete;
            }

            Assert.Empty(site.Resources);
            Assert.Equal(1, log.DWGsFailed);
            Assert.Equal(0, log.FeatureSourcesPublished);
            Assert.Contains("Publish cancelled\n - The user cancelled the publish.", log.Log);
        }

        [Fact]
        public void ExistingResourcesAreKeptUnlessOverridingAndASiteWithoutTheDrawingProviderTakesNoDrawing()
        {
            SiteConnection site = Drawings.Site();
            string file = Drawings.Create("Plan");
            // Storing an empty array under the feature source's id makes that resource exist
            // before the publish; the later Assert.Empty shows it was not overwritten.
            site.Resources["Library://Kept/Plan/Plan.FeatureSource"] = new byte[0];
            PublishLog log = PublishAndWait(Drawings.Configuration(site, "Library://Kept/", file), c => c.IsExistingResourceOverriden = false);
            Assert.Equal(1, log.FeatureSourcesFailed);
            Assert.Contains("The resource Library://Kept/Plan/Plan.FeatureSource already exists.", log.Log);
            Assert.Empty(site.Resources["Library://Kept/Plan/Plan.FeatureSource"]);

            // This site is not given the drawing provider that Drawings.Site adds, so the drawing
            // fails and nothing is stored.
            var fdoOnly = new SiteConnection("http://localhost/fdo");
            log = PublishAndWait(Drawings.Configuration(fdoOnly, "Library://Fdo/", file), c => { });
            Assert.Equal(1, log.DWGsFailed);
            Assert.Empty(fdoOnly.Resources);
        }

        /// <summary>Publishes on the worker and waits for the log.</summary>
        private static PublishLog PublishAndWait(PublishConfiguration configuration, Action<PublishConfiguration> change)
        {
            // The change runs before the publish starts, so it can set options such as overriding
            // on the configuration.
            change(configuration);
            PublishLog log = null;
            var done = new ManualResetEventSlim();
            // done is set from the completion handler, possibly on the worker thread, while Wait
            // pumps messages on the test thread.
            EventHandler<PublishCompleteEventArgs> complete = (s, e) => { log = e.Log; done.Set(); };
            MapPublisher.Instance.PublishComplete += complete;
            try
            {
                AsyncPublish(configuration);
                Wait(done);
            }
            finally
            {
                MapPublisher.Instance.PublishComplete -= complete;
            }
            return log;
        }

        /// <summary>
        /// Starts the publish with no synchronization context. Under xunit's, the worker's completion was work of the test still
        /// running on a pool thread after the test had seen it; xunit waited for it and went on with the next tests on that thread,
        /// where the host's windows made on the first thread (the data connect palette) wait forever for their X events.
        /// </summary>
        private static void AsyncPublish(PublishConfiguration configuration)
        {
            // The current context is saved and restored in finally, so the test thread keeps
            // xunit's context after the call and only the start of the publish runs without it.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                MapPublisher.Instance.AsyncPublish(configuration);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        /// <summary>Waits for the worker, running the window messages its completion may be posted to.</summary>
        private static void Wait(ManualResetEventSlim done)
        {
            // Waits in 10 ms steps and runs DoEvents between them, for up to 30 seconds of
            // wall-clock time. The final assert fails the test on timeout instead of letting the
            // caller read a null log.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done.Wait(10) && DateTime.Now < end)
                Application.DoEvents();
            Assert.True(done.IsSet);
        }
    }
}
