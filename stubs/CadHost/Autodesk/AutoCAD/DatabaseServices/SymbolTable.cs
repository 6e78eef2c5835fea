// Stand-in for the CAD host's symbol table: the ids of its records, in the order they were added, found by name (any case).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> records = new List<ObjectId>();

        public bool Has(string name) => !Find(name).IsNull;

        public ObjectId this[string name]
        {
            get
            {
                ObjectId id = Find(name);
                if (id.IsNull)
                    throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "eKeyNotFound");
                return id;
            }
        }

        /// <summary>Adds the record to the table's database and to the table.</summary>
        public ObjectId Add(SymbolTableRecord record)
        {
            ObjectId id = Database.AddDBObject(record);
            records.Add(id);
            return id;
        }

        internal void Remove(ObjectId id) => records.Remove(id);

        /// <summary>Enumerates the ids of the records that are not erased.</summary>
        public SymbolTableEnumerator GetEnumerator() => new SymbolTableEnumerator(records.FindAll(id => !id.IsErased).ToArray());

        IEnumerator<ObjectId> IEnumerable<ObjectId>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private ObjectId Find(string name)
        {
            return records.Find(id => string.Equals(((SymbolTableRecord)id.GetObject(OpenMode.ForRead)).Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
