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
    }
}
