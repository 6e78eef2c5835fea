// Stand-in for the framework's database privileges on a table.
namespace Autodesk.Map.IM.Data
{
    public enum PrivilegeType
    {
        Select,
        Insert,
        Update,
        Delete
    }
}
