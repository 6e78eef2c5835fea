// Stand-in for the CAD host's workspaces of a customization file: a list in memory, at most one the default.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Customization
{
    public class WorkspaceCollection : List<Workspace>
    {
        /// <summary>Makes the workspace with this element id the default, and no other.</summary>
        public void SetDefaultWorkspace(string elementId)
        {
            foreach (Workspace workspace in this)
                workspace.DefaultWorkspace = workspace.ElementID == elementId;
        }
    }
}
