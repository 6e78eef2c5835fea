// Stand-in for the framework's toolbar of a document.
namespace Autodesk.Map.IM.Forms
{
    public class ToolBar
    {
        public ToolBarButtons Buttons { get; } = new ToolBarButtons();
    }
}
