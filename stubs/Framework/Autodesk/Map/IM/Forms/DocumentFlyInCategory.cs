// Stand-in for the framework's categories of a document fly-in: where the desktop shows it.
namespace Autodesk.Map.IM.Forms
{
    public enum DocumentFlyInCategory
    {
        /// <summary>A switch fly-in of the document's desktop (one of them shown at a time).</summary>
        Documents
    }
}
