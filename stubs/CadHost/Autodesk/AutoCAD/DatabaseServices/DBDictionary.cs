// Stand-in for the CAD host's named object dictionary: entries (objects of the drawing) by name, any case.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private readonly Dictionary<string, ObjectId> entries = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public bool Contains(string entryName) => entries.ContainsKey(entryName);

        public ObjectId GetAt(string entryName)
        {
            ObjectId id;
            if (!entries.TryGetValue(entryName, out id))
                throw new Runtime.Exception(Runtime.ErrorStatus.KeyNotFound, "eKeyNotFound");
            return id;
        }

        /// <summary>Adds the object to the drawing (unless it is in it already) and stores it under the name.</summary>
        public ObjectId SetAt(string searchKey, DBObject newValue)
        {
            ObjectId id = newValue.ObjectId.IsNull ? Database.AddDBObject(newValue) : newValue.ObjectId;
            entries[searchKey] = id;
            return id;
        }

        internal IEnumerable<KeyValuePair<string, ObjectId>> Entries => entries;

        public IEnumerator<DBDictionaryEntry> GetEnumerator()
        {
            foreach (var entry in new List<KeyValuePair<string, ObjectId>>(entries))
                yield return new DBDictionaryEntry(entry.Value);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
