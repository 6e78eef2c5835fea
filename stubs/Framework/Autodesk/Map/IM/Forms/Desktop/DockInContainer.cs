// Stand-in for the framework's dock area of the application's desktop.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class DockInContainer
    {
        public DockInCollection DockIns { get; } = new DockInCollection();
    }
}
