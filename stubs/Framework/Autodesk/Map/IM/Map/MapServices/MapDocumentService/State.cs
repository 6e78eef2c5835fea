// Stand-in for the framework's state of a map document window.
namespace Autodesk.Map.IM.Map.MapServices.MapDocumentService
{
    public enum State
    {
        Restored,
        Maximized,
        Minimized
    }
}
