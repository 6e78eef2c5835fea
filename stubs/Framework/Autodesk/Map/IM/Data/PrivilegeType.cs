// Stand-in for the framework's kinds of database privilege on a table (the parts use both spellings).
namespace Autodesk.Map.IM.Data
{
    public enum PrivilegeType
    {
        PRIVILEGES_READ,
        PRIVILEGES_INSERT,
        PRIVILEGES_UPDATE,
        PRIVILEGES_DELETE,
        Select = PRIVILEGES_READ,
        Insert = PRIVILEGES_INSERT,
        Update = PRIVILEGES_UPDATE,
        Delete = PRIVILEGES_DELETE
    }
}
