// Stand-in for the framework's user of a system connection: a name and whether the user administers the workspaces.
namespace Autodesk.Map.IM.Data.Sys
{
    public class SysUser : User
    {
        public SysUser(string name, bool isAdmin)
            : base(name, isAdmin)
        {
        }
    }
}
