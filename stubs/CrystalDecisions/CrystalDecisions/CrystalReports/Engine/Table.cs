// Stand-in for the report engine's database table of a report: its name, its location in the database and the log-on it reads with.
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class Table
    {
        internal Table(string name, string location)
        {
            Name = name;
            Location = location;
        }

        public string Name { get; }

        /// <summary>The table's name in the database, e.g. "OWNER.TABLE".</summary>
        public string Location { get; set; }

        public TableLogOnInfo LogOnInfo { get; private set; } = new TableLogOnInfo();

        public void ApplyLogOnInfo(TableLogOnInfo logOnInfo)
        {
            LogOnInfo = logOnInfo;
        }

        /// <summary>Logs on with the table's log-on info; one that names no server or no user fails.</summary>
        public bool TestConnectivity()
        {
            ConnectionInfo info = LogOnInfo.ConnectionInfo;
            if (info == null || string.IsNullOrEmpty(info.ServerName) || string.IsNullOrEmpty(info.UserID))
                throw new LogOnException("Logon failed for table " + Name + ".");
            return true;
        }
    }
}
