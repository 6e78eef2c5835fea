// Stand-in for the framework's application of a server (enterprise) workspace.
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Map.IM.Data.Sys;

namespace Autodesk.Map.IM.Forms
{
    public class EnterpriseApplication : Application
    {
        /// <summary>Starts an enterprise application on the local system connection with the plug-ins of the settings.</summary>
        public EnterpriseApplication()
        {
        }

        public EnterpriseApplication(SysConnection connection, IEnumerable<Assembly> plugInAssemblies)
            : base(connection, plugInAssemblies)
        {
        }

        /// <summary>Raised before a workspace is opened.</summary>
        public event EventHandler WorkspaceOpening;

        public void OpenWorkspace(string name)
        {
            WorkspaceOpening?.Invoke(this, EventArgs.Empty);
            Workspace = Connection.Workspaces[name] ?? Connection.Workspaces.Add(name);
        }
    }
}
