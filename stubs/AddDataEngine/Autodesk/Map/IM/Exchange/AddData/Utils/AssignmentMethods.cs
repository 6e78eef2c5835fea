// Stand-in for the add-data engine's ways a mapped property gets its value: copied as it is, looked up in a domain (value) table, or computed by an expression; Undefined while the mapping is incomplete.
namespace Autodesk.Map.IM.Exchange.AddData.Utils
{
    public enum AssignmentMethods
    {
        Undefined,
        DirectAssignment,
        DomainTable,
        Expression
    }
}
