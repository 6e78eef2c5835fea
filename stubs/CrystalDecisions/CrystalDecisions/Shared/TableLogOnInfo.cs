// Stand-in for the report engine's log-on info of a table: the connection info it logs on with.
namespace CrystalDecisions.Shared
{
    public class TableLogOnInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
    }
}
