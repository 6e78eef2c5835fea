// Stand-in for the framework's application of a drawing's embedded databases: its own system connection and one workspace named after the drawing.
using System.Linq;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Autodesk.Map.IM.Data.Sys;

namespace Autodesk.Map.IM.Forms
{
    public class EmbeddedApplication : Application
    {
        public EmbeddedApplication(string name, bool showForms)
            : base(new SysConnection(new SQLite { FileName = ":memory:" }), Init.StartSettings.LoadPlugInAssemblies())
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>Opens the application's workspace, named after the drawing.</summary>
        public void OpenIDMWorkspace()
        {
            Workspace = Connection.Workspaces.Add(Name);
        }

        /// <summary>The workspace can be closed while no form dialog of the application is open.</summary>
        public bool IDMWorkspaceCanBeClosed()
        {
            return !Dialogs.Any(d => d.Visible);
        }
    }
}
