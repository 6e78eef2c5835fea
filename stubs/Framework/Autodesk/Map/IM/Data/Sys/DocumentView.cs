// Stand-in for the framework's older view of a registered document: named only by obsolete members, which hand on its document.
namespace Autodesk.Map.IM.Data.Sys
{
    public class DocumentView
    {
        public Document Document { get; set; }
    }
}
