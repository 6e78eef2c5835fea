// Stand-in for the framework's feature classes of a connection, held in memory and found by name, or by id from the TB_DICTIONARY meta table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClassCollection : IEnumerable<FeatureClass>
    {
        internal const string DictionaryTable = "TB_DICTIONARY";

        private readonly Dictionary<string, FeatureClass> classes = new Dictionary<string, FeatureClass>(StringComparer.OrdinalIgnoreCase);
        private readonly TBConnection connection;
        private List<FeatureClass> dictionary;

        public FeatureClassCollection()
        {
        }

        internal FeatureClassCollection(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The class of the given id in the database's dictionary (read once), or null when it has none.</summary>
        public FeatureClass this[long id]
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new List<FeatureClass>();
                    if (connection != null && new DBTable(connection, DictionaryTable).Exists())
                        dictionary.AddRange(connection.QueryRows("SELECT * FROM " + DictionaryTable + " ORDER BY ID").Select(row => new FeatureClass(connection, row)));
                }
                return dictionary.FirstOrDefault(c => c.ID == id);
            }
        }

        /// <summary>The feature class of that name, or null.</summary>
        public FeatureClass this[string name]
        {
            get
            {
                FeatureClass featureClass;
                return name != null && classes.TryGetValue(name, out featureClass) ? featureClass : null;
            }
        }

        public bool Contains(string name) => this[name] != null;

        public void Add(FeatureClass featureClass) => classes[featureClass.Name] = featureClass;

        public IEnumerator<FeatureClass> GetEnumerator() => classes.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
