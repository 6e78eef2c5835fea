/*
 * Builds a usage waypoint named Map.Workspace and attaches either a default-workspace state or a
 * workspace-switch state, each carrying name attributes. Callers create one instance, call one Set
 * method, then call WpReached from the base class. When the base's mbMC3Enabled flag is off, both
 * Set methods return without adding anything. An exception while building sets mWaypoint to null.
 */
namespace AcWorkspaceSelector
{
    using Autodesk.Gis.Map.Shared;

    internal class WorkspaceSelectorWp : WrapperWP
    {
        public WorkspaceSelectorWp()
        {
            // The waypoint object is created even when the flag is off; the Set methods are where
            // the flag is checked.
            mWaypoint = new MC3DotNetWrapper.mgMLWaypoint("Map.Workspace");
        }
        
        /// <summary>
        /// This method add map.workspace.default state and set its attributes
        /// </summary>
        /// <param name="defaultWorkspaceName">Default workspace name selected by user</param>
        public void SetDefaultWorkspaceWp(string defaultWorkspaceName)
        {
            try
            {
                if (!mbMC3Enabled)
                {
                    return;
                }

                MC3DotNetWrapper.mgMLState mlState = new MC3DotNetWrapper.mgMLState("Map.Workspace.Default");
                mWaypoint.AddState(mlState);

                // The attribute is attached to the state after the state has joined the waypoint,
                // so the waypoint holds the same state object that receives the attribute.
                MC3DotNetWrapper.mgMLAttribute mlAttrib1 = new MC3DotNetWrapper.mgMLAttribute("Map.Workspace.Default.Name", defaultWorkspaceName);
                mlState.AddAttribute(mlAttrib1);
            }
            catch
            {
                mWaypoint = null;
            }
        }
        
        /// <summary>
        /// This method add map.workspace.switch state and set its attributes      
        /// </summary>
        /// <param name="currentWorkspaceName">Old workspace name</param>
        /// <param name="newWorkspaceName">New workspace name </param>
        public void SetSwitchWorkspaceWp(string currentWorkspaceName, string newWorkspaceName)
        {
            try
            {
                if (!mbMC3Enabled)
                {
                    return;
                }

                MC3DotNetWrapper.mgMLState mlState = new MC3DotNetWrapper.mgMLState("Map.Workspace.Switch");
                mWaypoint.AddState(mlState);
                MC3DotNetWrapper.mgMLAttribute mlAttrib1;
                // NameFrom is left out when no previous name is known; for example, the sysvar
                // handler passes null. NameTo is added whatever its value, even null or empty.
                if (!string.IsNullOrEmpty(currentWorkspaceName))
                {
                    mlAttrib1 = new MC3DotNetWrapper.mgMLAttribute("Map.Workspace.Switch.NameFrom", currentWorkspaceName);
                    mlState.AddAttribute(mlAttrib1);
                }

                MC3DotNetWrapper.mgMLAttribute mlAttrib2 = new MC3DotNetWrapper.mgMLAttribute("Map.Workspace.Switch.NameTo", newWorkspaceName);
                mlState.AddAttribute(mlAttrib2);
            }
            catch
            {
                mWaypoint = null;
            }
        }
    }
}
