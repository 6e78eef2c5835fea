// Stand-in for the map platform's publish command (native, absent): opens the publish dialog, publishes its configuration to the site the host's settings name and shows the result.
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Gis.Publish;
using Autodesk.Gis.Publish.UI;
using Autodesk.MapGuide.Studio.Site;
using Host = CadHost.Host;

namespace Autodesk.Gis.Map.Publish
{
    public static class PublishCommand
    {
        private static SiteConnection site;

        /// <summary>The site of the settings PublishSite (its URL) and PublishSiteProviders (';' between names), kept for the session.</summary>
        public static SiteConnection Site
        {
            get
            {
                if (site == null)
                {
                    site = new SiteConnection(Host.Setting("PublishSite", "http://localhost/mapserver"));
                    foreach (string provider in Host.Setting("PublishSiteProviders", string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        site.FeatureProviders.Add(provider);
                }
                return site;
            }
        }

        /// <summary>Opens the dialog for the current drawing; the destination is the site and the PublishFolder setting.</summary>
        [CommandMethod("PUBLISHMAP")]
        public static void Run()
        {
            using (var form = new PublishConfigurationForm { ProductName = "CadHost", IsMultiFileSupport = true, UseCurrentConnection = true, SiteConnection = Site })
            {
                form.DestinationFolderSelecting += (sender, e) =>
                {
                    e.Connection = Site;
                    e.DestinationFolder = Host.Setting("PublishFolder", "Library://Published/");
                    e.Handled = true;
                };
                form.PublishButtonClicked += (sender, e) => Publish(form.ConfigurationData);
                form.ShowDialog();
            }
        }

        /// <summary>Publishes the configuration; when the publisher completes, the result dialog shows its log.</summary>
        public static void Publish(PublishConfiguration configuration)
        {
            MapPublisher publisher = MapPublisher.Instance;
            EventHandler<PublishCompleteEventArgs> complete = null;
            complete = (sender, e) =>
            {
                publisher.PublishComplete -= complete;
                using (var dialog = new ResultInfoDialog { Log = e.Log })
                    dialog.ShowDialog();
            };
            publisher.PublishComplete += complete;
            try
            {
                publisher.AsyncPublish(configuration);
            }
            catch
            {
                publisher.PublishComplete -= complete;
                throw;
            }
        }
    }
}
