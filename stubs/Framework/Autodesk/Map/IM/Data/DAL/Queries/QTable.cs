// Stand-in for the framework's query table: a table (or a feature class's table) of a query (the alias given is not kept).
namespace Autodesk.Map.IM.Data.DAL.Queries
{
    public class QTable
    {
        public QTable(FeatureClass featureClass, string alias)
            : this(featureClass.Name, alias)
        {
        }

        public QTable(string name, string alias)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
