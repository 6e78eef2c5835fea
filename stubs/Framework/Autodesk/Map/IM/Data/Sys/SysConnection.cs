// Stand-in for the framework's system connection: the registry of the documents (databases) a workspace knows, held in memory.
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.Data.Sys
{
    public class SysConnection : Connection
    {
        public SysConnection(Provider.ConnectionIdentifier identifier)
            : base(identifier)
        {
            Workspaces = new WorkspaceCollection(this);
        }

        public DocumentCollection Documents { get; } = new DocumentCollection();

        public WorkspaceCollection Workspaces { get; }

        /// <summary>The user logged in to the system connection; null while nobody is.</summary>
        public SysUser SelectedUser { get; set; }

        /// <summary>The ids of the documents checked in to the workspace.</summary>
        public IList<Guid> WorkspaceDocumentList { get; } = new List<Guid>();

        /// <summary>The registry here is the system user's own.</summary>
        public bool IsTopobaseSystemUser => IsOpen;

        public bool HasMetaTablesLoaded { get; private set; }

        /// <summary>The registry is kept in memory in the structure this version reads: 0, and no error.</summary>
        public int CheckStructureVersion(out string errorMessage)
        {
            errorMessage = string.Empty;
            return 0;
        }

        /// <summary>Logs the user in; a user without name is refused. No passwords are kept here.</summary>
        public void SetSelectedUser(string userName, string password)
        {
            if (string.IsNullOrWhiteSpace(userName))
                throw new Exception.InvalidUsernameException("No user name is given.");
            SelectedUser = new SysUser(userName, false);
        }

        public void LoadMetaTables()
        {
            HasMetaTablesLoaded = true;
        }
    }
}
