// Stand-in for the framework's relations of a document, held in memory and found by id or by the tables and columns they join.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class RelationCollection : IEnumerable<Relation>
    {
        private readonly List<Relation> relations = new List<Relation>();

        public void Add(Relation relation)
        {
            relations.Add(relation);
        }

        /// <summary>The relation of the id; null when none has it.</summary>
        public Relation this[long id] => relations.FirstOrDefault(r => r.ID == id);

        /// <summary>The relation joining the child table's column to the parent table's column; null when none does.</summary>
        public Relation this[string childTableName, string childColumnName, string parentTableName, string parentColumnName]
        {
            get
            {
                return relations.FirstOrDefault(r => Same(r.ChildTableName, childTableName) && Same(r.ChildColumnName, childColumnName)
                    && Same(r.ParentTableName, parentTableName) && Same(r.ParentColumnName, parentColumnName));
            }
        }

        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        public IEnumerator<Relation> GetEnumerator() => relations.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
