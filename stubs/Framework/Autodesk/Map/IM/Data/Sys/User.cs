// Stand-in for the framework's user of an application: a name, an id, and whether the user administers the workspaces.
using System;

namespace Autodesk.Map.IM.Data.Sys
{
    public class User
    {
        public User(string name, bool isAdmin)
        {
            Name = name;
            IsAdmin = isAdmin;
        }

        public Guid ID { get; } = Guid.NewGuid();

        public string Name { get; }

        public bool IsAdmin { get; }
    }
}
