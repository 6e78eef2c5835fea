// Stand-in for the framework's feature classes of a connection: the rows of the TB_DICTIONARY meta table, read once.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class FeatureClasses
    {
        internal const string DictionaryTable = "TB_DICTIONARY";

        private readonly TBConnection connection;
        private List<FeatureClass> classes;

        internal FeatureClasses(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The class of the given name (case-insensitive), or null when the database has none.</summary>
        public FeatureClass this[string name]
        {
            get { return All().FirstOrDefault(c => string.Equals(c.Name, name, System.StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>The class of the given id, or null when the database has none.</summary>
        public FeatureClass this[long id]
        {
            get { return All().FirstOrDefault(c => c.ID == id); }
        }

        private List<FeatureClass> All()
        {
            if (classes == null)
            {
                classes = new List<FeatureClass>();
                if (new DBTable(connection, DictionaryTable).Exists())
                    classes.AddRange(connection.QueryRows("SELECT * FROM " + DictionaryTable + " ORDER BY ID").Select(row => new FeatureClass(connection, row)));
            }
            return classes;
        }
    }
}
