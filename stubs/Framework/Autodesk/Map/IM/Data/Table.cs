// Stand-in for the framework's table base: a named table and the operations the database allows on it.
namespace Autodesk.Map.IM.Data
{
    public abstract class Table
    {
        /// <summary>Whether every privilege is granted; when not, <paramref name="operation"/> names the first missing one (e.g. "INSERT").</summary>
        public abstract bool IsDatabaseOperationAllowed(PrivilegeType[] privileges, out string operation);
    }
}
