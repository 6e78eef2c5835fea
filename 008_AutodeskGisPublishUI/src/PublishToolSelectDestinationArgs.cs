using Autodesk.MapGuide.Studio.Site;

namespace Autodesk.Gis.Publish.UI
{
    /// <summary>
    /// Asks the handlers for the site and folder to publish to; they change the values in place.
    /// </summary>
    public class PublishToolSelectDestinationArgs : HandlableEventArgs
    {
        public PublishToolSelectDestinationArgs(SiteConnection connection, string destinationFolder, bool overwriteExisting)
        {
            Connection = connection;
            DestinationFolder = destinationFolder;
            OverwriteExisting = overwriteExisting;
        }

        public SiteConnection Connection { get; set; }

        public string DestinationFolder { get; set; }

        public bool OverwriteExisting { get; set; }
    }
}
