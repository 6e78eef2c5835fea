// Stand-in for the framework's relations of a document, held in memory and found by table.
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

        protected override void InsertItem(int index, Relation item)
        {
            item.Connection = connection;
            base.InsertItem(index, item);
        }

        private static bool Is(string table, string name) => string.Equals(table, name, StringComparison.OrdinalIgnoreCase);
    }
}
