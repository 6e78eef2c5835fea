// Stand-in for the map platform's managed helpers on drawings: the database of a document that is still open.
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace ManagedInternal
{
    public static class DocumentExtensions
    {
        /// <summary>The document's database; null for no document or a closed one.</summary>
        public static Database TryGetDatabase(this Document document)
        {
            return document == null || document.IsDisposed ? null : document.Database;
        }
    }
}
