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

        /// <summary>A new identifier of the kind of database; false for a kind the framework does not connect to.</summary>
        public static bool TryCreate(string databaseType, out ConnectionIdentifier identifier)
        {
            identifier = CreateConnectionIdentifiers().FirstOrDefault(i => string.Equals(i.DatabaseType, databaseType, StringComparison.OrdinalIgnoreCase));
            return identifier != null;
        }

        /// <summary>Whether users log in through the system user and choose one of its industry models.</summary>
        public virtual bool EnterpriseMode => false;

        /// <summary>The "name=value" pairs that name the database, without password; setting them sets the identifier's values.</summary>
        public abstract string SafeConnectionString { get; set; }

        /// <summary>What users know the database by.</summary>
        public string ShortConnectionString => GetConnectionProperties().FirstOrDefault(p => p.Attributes.UserIdentificator)?.Value;

        /// <summary>The value of each "name=value" pair of the text.</summary>
        protected static Dictionary<string, string> Pairs(string text)
        {
            var pairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (text ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    pairs[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1);
            }
            return pairs;
        }

        /// <summary>One identifier of each kind of database the framework connects to.</summary>
        public static IList<ConnectionIdentifier> CreateConnectionIdentifiers()
        {
            return new List<ConnectionIdentifier> { new SQLite(), new Oracle() };
        }

        /// <summary>The properties that name the database as "Name=Value" pairs joined by ';'.</summary>
        public string FullConnectionString => string.Join(";", GetConnectionProperties().Select(p => p.Name + "=" + p.Value));

        /// <summary>True when both identifiers name the same database.</summary>
        public abstract bool EqualsDataSource(ConnectionIdentifier other);

        /// <summary>The properties that name the database; the one marked as user identificator is the name users know it by.</summary>
        public abstract IList<ConnectionProperty> GetConnectionProperties();

        /// <summary>A database held in one file.</summary>
        public class SQLite : ConnectionIdentifier
        {
            public override string DatabaseType => "SQLite";

            public string FileName { get; set; }

            public override string SafeConnectionString
            {
                get { return "File=" + FileName; }
                set
                {
                    string file;
                    Pairs(value).TryGetValue("File", out file);
                    FileName = file;
                }
            }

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
            public override bool EnterpriseMode => true;

            public override string DatabaseType => "Oracle";

            public string UserName { get; set; }

            public string Password { get; set; }

            public string ServiceName { get; set; }

            public override string SafeConnectionString
            {
                get { return "Service=" + ServiceName + ";Username=" + UserName; }
                set
                {
                    Dictionary<string, string> pairs = Pairs(value);
                    string service, user;
                    pairs.TryGetValue("Service", out service);
                    pairs.TryGetValue("Username", out user);
                    ServiceName = service;
                    UserName = user;
                }
            }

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
                    string name = OSGeo.FDO.ClientServices.ProviderConnection.DataStoreFileName((UserName ?? string.Empty).ToUpperInvariant(), ServiceName);
                    return Path.Combine(Forms.Init.StartSettings.ResolvePath(Forms.Init.StartSettings.OracleDirectory), name);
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
