// Stand-in for the framework's SQLite connection identifier: a database held in one file.
namespace Autodesk.Map.IM.Data.Provider.ConnectionIdentifier
{
    public class SQLite : ConnectionIdentifier
    {
        public override string DatabaseType
        {
            get { return "SQLite"; }
        }

        public string FileName { get; set; }
    }
}
