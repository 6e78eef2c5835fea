// Stand-in for the embedded drawing engine's schema entry of one database: its key in the drawing, or the file it names.
namespace Autodesk.IDM.Embedded.Schema
{
    public class EmbeddedDrawingFilesDatabase
    {
        /// <summary>The key the database is stored under in the drawing.</summary>
        public string Id { get; set; }

        /// <summary>Empty for a database stored in the drawing, else the file used in place.</summary>
        public string Uri { get; set; }

        /// <summary>The feature sources that were connected to the database at the last save, or null.</summary>
        public string[] FeatureSourceId { get; set; }
    }
}
