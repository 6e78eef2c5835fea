// Stand-in for the report engine's database of a report: the tables it reads.
namespace CrystalDecisions.CrystalReports.Engine
{
    public class Database
    {
        public Tables Tables { get; } = new Tables();
    }
}
