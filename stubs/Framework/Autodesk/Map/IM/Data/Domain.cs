// Stand-in for the framework's domain (a value list table of a connection): its name and its entries, the rows (ID, VALUE) of its table.
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Map.IM.Data
{
    public class Domain
    {
        private readonly TBConnection connection;

        public Domain(string name)
        {
            Name = name;
        }

        public Domain(TBConnection connection, string name)
            : this(name)
        {
            this.connection = connection;
        }

        public string Name { get; }

        /// <summary>The entries of the domain's table, by ID; none without a connection.</summary>
        public DomainEntries Entries
        {
            get
            {
                var entries = new DomainEntries();
                if (connection != null)
                    foreach (Dictionary<string, object> row in connection.QueryRows("SELECT ID, VALUE FROM " + Name + " ORDER BY ID"))
                        entries.Add(new DomainEntry(System.Convert.ToInt64(row["ID"], CultureInfo.InvariantCulture), System.Convert.ToString(row["VALUE"], CultureInfo.InvariantCulture)));
                return entries;
            }
        }
    }
}
