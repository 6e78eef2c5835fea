// Stand-in for the framework's relation of a document: a child table's column that refers to a parent table's column, with its kind (L, N association; D cascade; C, P composition).
namespace Autodesk.Map.IM.Data
{
    public class Relation
    {
        public Relation(long id, string parentTableName, string parentColumnName, string childTableName, string childColumnName, string relationType)
        {
            ID = id;
            ParentTableName = parentTableName;
            ParentColumnName = parentColumnName;
            ChildTableName = childTableName;
            ChildColumnName = childColumnName;
            RelationType = relationType;
        }

        public long ID { get; }

        public string ParentTableName { get; }

        public string ParentColumnName { get; }

        public string ChildTableName { get; }

        public string ChildColumnName { get; }

        public string RelationType { get; }

        public bool Active { get; set; } = true;

        /// <summary>The connection whose relations hold this one; set when it is added to them.</summary>
        internal TBConnection Connection { get; set; }

        /// <summary>The parent table's feature class in the relation's document; null when it is none of its classes.</summary>
        public FeatureClass ParentFeatureClass => Connection?.FeatureClasses[ParentTableName];

        /// <summary>Whether the parent table is a domain (a value list).</summary>
        public bool RelationToDomain { get; set; }

        /// <summary>Whether both tables hold features (false for a relation to a system table).</summary>
        public bool RelationBetweenFeatureClasses { get; set; } = true;
    }
}
