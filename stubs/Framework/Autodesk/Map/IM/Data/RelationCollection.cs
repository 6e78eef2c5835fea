// Stand-in for the framework's relations of a document, held in memory and found by table, by id or by the tables and columns they join.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class RelationCollection : Collection<Relation>
    {
        private readonly TBConnection connection;

        internal RelationCollection(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The relations in which the table is the parent (when asked) or the child (when asked).</summary>
        public IList<Relation> this[string featureClassName, bool asParent, bool asChild]
        {
            get
            {
                return this.Where(r => (asParent && Is(r.ParentTableName, featureClassName)) || (asChild && Is(r.ChildTableName, featureClassName))).ToList();
            }
        }

        /// <summary>The relation of the id; null when none has it.</summary>
        public Relation this[long id] => this.FirstOrDefault(r => r.ID == id);

        /// <summary>The relation joining the child table's column to the parent table's column; null when none does.</summary>
        public Relation this[string childTableName, string childColumnName, string parentTableName, string parentColumnName]
        {
            get
            {
                return this.FirstOrDefault(r => Is(r.ChildTableName, childTableName) && Is(r.ChildColumnName, childColumnName)
                    && Is(r.ParentTableName, parentTableName) && Is(r.ParentColumnName, parentColumnName));
            }
        }

        protected override void InsertItem(int index, Relation item)
        {
            item.Connection = connection;
            base.InsertItem(index, item);
        }

        private static bool Is(string table, string name) => string.Equals(table, name, StringComparison.OrdinalIgnoreCase);
    }
}
