// Stand-in for the framework's application desktop: the area dialogs dock into.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class ApplicationDesktop
    {
        public DockInContainer DialogDockInContainer { get; } = new DockInContainer();
    }
}
