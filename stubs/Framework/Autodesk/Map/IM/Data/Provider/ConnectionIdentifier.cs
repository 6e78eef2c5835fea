// Stand-in for the framework's connection identifier: names the kind and place of a database (nested: one class per kind).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Map.IM.Data.Provider
{
    public abstract class ConnectionIdentifier
    {
        /// <summary>The kind of database, e.g. "SQLite" or "Oracle".</summary>
        public abstract string DatabaseType { get; }

        /// <summary>The feature data provider that reads this kind of database, e.g. "OSGeo.SQLite".</summary>
        public virtual string FdoProviderName => "OSGeo." + DatabaseType;

        public static T Create<T>() where T : ConnectionIdentifier, new()
        {
            return new T();
        }

        /// <summary>One identifier of each kind of database the framework connects to.</summary>
        public static IList<ConnectionIdentifier> CreateConnectionIdentifiers()
        {
            return new List<ConnectionIdentifier> { new SQLite(), new Oracle() };
        }

        /// <summary>True when both identifiers name the same database.</summary>
        public abstract bool EqualsDataSource(ConnectionIdentifier other);

        /// <summary>The properties that name the database; the one marked as user identificator is the name users know it by.</summary>
        public abstract IList<ConnectionProperty> GetConnectionProperties();

        /// <summary>A database held in one file.</summary>
        public class SQLite : ConnectionIdentifier
        {
            public override string DatabaseType => "SQLite";

            public string FileName { get; set; }

            /// <summary>The file; users know the database by the file's name without its folder and extension.</summary>
            public override IList<ConnectionProperty> GetConnectionProperties() => new List<ConnectionProperty>
            {
                new ConnectionProperty("FileName", FileName, false),
                new ConnectionProperty("Name", FileName == null ? null : Path.GetFileNameWithoutExtension(FileName), true)
            };

            public override bool EqualsDataSource(ConnectionIdentifier other)
            {
                SQLite sqlite = other as SQLite;
                return sqlite != null && FileName != null && sqlite.FileName != null
                    && string.Equals(Path.GetFullPath(FileName), Path.GetFullPath(sqlite.FileName), StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>A database schema (user) on an Oracle service.</summary>
        public class Oracle : ConnectionIdentifier
        {
            public override string DatabaseType => "Oracle";

            public string UserName { get; set; }

            public string Password { get; set; }

            public string ServiceName { get; set; }

            /// <summary>The service and the user (schema); users know the database by the user.</summary>
            public override IList<ConnectionProperty> GetConnectionProperties() => new List<ConnectionProperty>
            {
                new ConnectionProperty("ServiceName", ServiceName, false),
                new ConnectionProperty("UserName", UserName, true)
            };

            /// <summary>
            /// No Oracle server is here: the schema stands as an SQLite file "USER@SERVICE.sqlite" in the
            /// start setting's Oracle folder (characters a file name cannot hold become '_').
            /// </summary>
            internal string LocalFileName
            {
                get
                {
                    string name = (UserName ?? string.Empty).ToUpperInvariant() + "@" + ServiceName;
                    foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { ':', '/', '\\' }))
                        name = name.Replace(c, '_');
                    return Path.Combine(Forms.Init.StartSettings.ResolvePath(Forms.Init.StartSettings.OracleDirectory), name + ".sqlite");
                }
            }

            public override bool EqualsDataSource(ConnectionIdentifier other)
            {
                Oracle oracle = other as Oracle;
                return oracle != null
                    && string.Equals(UserName, oracle.UserName, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(ServiceName, oracle.ServiceName, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
