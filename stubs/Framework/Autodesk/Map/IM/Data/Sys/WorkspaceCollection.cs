// Stand-in for the framework's workspaces of a system connection, held in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data.Sys
{
    public class WorkspaceCollection
    {
        private readonly SysConnection connection;
        private readonly List<Workspace> workspaces = new List<Workspace>();

        internal WorkspaceCollection(SysConnection connection)
        {
            this.connection = connection;
        }

        public Workspace this[string name]
        {
            get { return workspaces.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        public Workspace Add(string name)
        {
            if (Contains(name))
                throw new ArgumentException("A workspace named '" + name + "' exists already.", nameof(name));
            var workspace = new Workspace(connection, name);
            workspaces.Add(workspace);
            return workspace;
        }
    }
}
