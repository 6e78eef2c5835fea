// Stand-in for the CAD host's dockable window entry of a workspace: the window's class id and its display state.
namespace Autodesk.AutoCAD.Customization
{
    public class WorkspaceDockableWindow
    {
        public WorkspaceDockableWindow(string className, YesNoIgnoreToggle display)
        {
            ClassName = className;
            Display = display;
        }

        public string ClassName { get; set; }

        public YesNoIgnoreToggle Display { get; set; }
    }
}
