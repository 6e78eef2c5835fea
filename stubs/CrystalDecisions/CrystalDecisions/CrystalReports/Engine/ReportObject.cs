// Stand-in for the report engine's object of a report layout.
namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportObject
    {
        public string Name { get; internal set; }
    }
}
