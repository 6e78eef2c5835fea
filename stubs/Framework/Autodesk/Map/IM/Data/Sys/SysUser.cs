// Stand-in for the framework's user of a system connection: a name and whether the user administers the workspaces.
namespace Autodesk.Map.IM.Data.Sys
{
    public class SysUser
    {
        public SysUser(string name, bool isAdmin)
        {
            Name = name;
            IsAdmin = isAdmin;
        }

        public string Name { get; }

        public bool IsAdmin { get; }
    }
}
