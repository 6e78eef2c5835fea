// Stand-in for the framework's workspace: a named set of the system connection's documents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data.Sys
{
    public class Workspace
    {
        private readonly SysConnection connection;

        internal Workspace(SysConnection connection, string name)
        {
            this.connection = connection;
            Name = name;
        }

        public string Name { get; set; }

        public Guid ID { get; } = Guid.NewGuid();

        /// <summary>The drawing template (a drawing holding the embedded databases) edit sets are made from; null when none is set.</summary>
        public byte[] EditSetDrawingTemplate { get; set; }

        /// <summary>The file name of the edit set drawing template; empty when none is set.</summary>
        public string EditSetFileName { get; set; }

        /// <summary>The documents checked in to the workspace.</summary>
        public IList<Document> Documents
        {
            get { return connection.WorkspaceDocumentList.Select(connection.Documents.Find).Where(d => d != null).ToList(); }
        }

        /// <summary>Stores the changed properties; the workspace is held in memory, so they are stored already.</summary>
        public void Update()
        {
        }
    }
}
