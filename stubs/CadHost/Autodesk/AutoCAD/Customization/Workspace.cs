// Stand-in for the CAD host's workspace of a customization file: name, element id, default flag and dockable windows.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Customization
{
    public class Workspace
    {
        public Workspace(string name, string elementId)
        {
            Name = name;
            ElementID = elementId;
        }

        public string Name { get; set; }

        public string ElementID { get; }

        public bool DefaultWorkspace { get; internal set; }

        public List<WorkspaceDockableWindow> DockableWindows { get; } = new List<WorkspaceDockableWindow>();
    }
}
