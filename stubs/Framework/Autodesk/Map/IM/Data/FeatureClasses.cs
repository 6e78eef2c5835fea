// Stand-in for the framework's feature classes of a connection: those the TB_DICTIONARY meta table describes (read once the database is open) and those added in memory, found by name or id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClasses : IEnumerable<FeatureClass>
    {
        internal const string DictionaryTable = "TB_DICTIONARY";

        private readonly TBConnection connection;
        private readonly Dictionary<string, FeatureClass> classes = new Dictionary<string, FeatureClass>(StringComparer.OrdinalIgnoreCase);
        private bool dictionaryRead;

        internal FeatureClasses(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The feature class of that name, or null.</summary>
        public FeatureClass this[string name]
        {
            get
            {
                FeatureClass featureClass;
                return name != null && Classes.TryGetValue(name, out featureClass) ? featureClass : null;
            }
        }

        /// <summary>The feature class of that id, or null.</summary>
        public FeatureClass this[long id]
        {
            get { return Classes.Values.FirstOrDefault(c => c.ID == id); }
        }

        public bool Contains(string name) => this[name] != null;

        public bool TryGet(string name, out FeatureClass featureClass)
        {
            featureClass = this[name];
            return featureClass != null;
        }

        /// <summary>The feature class of that name, or null.</summary>
        public FeatureClass Get(string name) => this[name];

        /// <summary>The class whose table holds the feature of the id (a view reading the table does not own it).</summary>
        /// <exception cref="InvalidFIDException">No class holds it.</exception>
        public FeatureClass GetFeatureClassWithFID(long fid)
        {
            FeatureClass featureClass = TableClasses().FirstOrDefault(c => c.GetFeature(fid) != null);
            if (featureClass == null)
                throw new InvalidFIDException(fid);
            return featureClass;
        }

        /// <summary>The ids grouped by the class whose table holds them; ids no class holds are left out.</summary>
        public IDictionary<FeatureClass, ICollection<long>> GetFeatureClassesWithFIDs(ICollection<long> fids)
        {
            var result = new Dictionary<FeatureClass, ICollection<long>>();
            foreach (FeatureClass featureClass in TableClasses())
            {
                List<long> held = fids.Where(fid => featureClass.GetFeature(fid) != null).ToList();
                if (held.Count > 0)
                    result.Add(featureClass, held);
            }
            return result;
        }

        private IEnumerable<FeatureClass> TableClasses()
        {
            DAL.Schema.SchemaInfo schema = connection.GetSchemaInfo();
            DAL.Schema.ITable table;
            return this.Where(c => schema.TryGetTable(c.Name, out table) && !table.IsView);
        }

        public IEnumerator<FeatureClass> GetEnumerator() => Classes.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private Dictionary<string, FeatureClass> Classes
        {
            get
            {
                if (!dictionaryRead && connection.IsOpen)
                {
                    dictionaryRead = true;
                    if (new DBTable(connection, DictionaryTable).Exists())
                        foreach (Dictionary<string, object> row in connection.QueryRows("SELECT * FROM " + DictionaryTable + " ORDER BY ID"))
                        {
                            var featureClass = new FeatureClass(connection, row);
                            if (!classes.ContainsKey(featureClass.Name))
                                classes.Add(featureClass.Name, featureClass);
                        }
                }
                return classes;
            }
        }
    }
}
