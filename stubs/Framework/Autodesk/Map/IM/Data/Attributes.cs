// Stand-in for the framework's attributes of a table or a feature's row: looked up by name (ignoring case), with the primary key column.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class Attributes : IEnumerable<Attribute>
    {
        private readonly List<Attribute> items;

        public Attributes(IEnumerable<Attribute> items, Attribute primaryKey)
        {
            this.items = items.ToList();
            PrimaryKey = primaryKey;
        }

        /// <summary>The key column, or null for a table without a single-column key.</summary>
        public Attribute PrimaryKey { get; }

        /// <summary>The first geometry attribute, or null.</summary>
        public Attribute Geometry
        {
            get { return items.FirstOrDefault(a => a.Type == DataType.Geometry); }
        }

        /// <summary>The attribute of that name; false when there is none.</summary>
        public bool TryGet(string name, out Attribute attribute)
        {
            attribute = this[name];
            return attribute != null;
        }

        public IEnumerator<Attribute> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        /// <summary>The attribute of that name, or null.</summary>
        public Attribute Get(string name)
        {
            return this[name];
        }

        /// <summary>The attribute of that name, or null.</summary>
        public Attribute this[string name]
        {
            get { return items.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
