// Stand-in for the framework's kinds of database privilege on a table.
namespace Autodesk.Map.IM.Data
{
    public enum PrivilegeType
    {
        PRIVILEGES_READ,
        PRIVILEGES_INSERT,
        PRIVILEGES_UPDATE,
        PRIVILEGES_DELETE
    }
}
