// Stand-in for the framework's connection identifier: names the kind and place of a database.
namespace Autodesk.Map.IM.Data.Provider.ConnectionIdentifier
{
    public abstract class ConnectionIdentifier
    {
        /// <summary>The kind of database, e.g. "SQLite" or "Oracle".</summary>
        public abstract string DatabaseType { get; }

        public static T Create<T>() where T : ConnectionIdentifier, new()
        {
            return new T();
        }
    }
}
