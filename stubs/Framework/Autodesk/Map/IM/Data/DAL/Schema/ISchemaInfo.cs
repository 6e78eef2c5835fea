// Stand-in for the framework's schema information contract: the tables and views of a database.
namespace Autodesk.Map.IM.Data.DAL.Schema
{
    public interface ISchemaInfo
    {
        /// <summary>The table or view of the name (any case); false when the database has none.</summary>
        bool TryGetTable(string name, out ITable table);
    }
}
