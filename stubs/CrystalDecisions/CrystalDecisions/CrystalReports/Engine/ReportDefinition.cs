// Stand-in for the report engine's layout of a report: its objects.
namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDefinition
    {
        public ReportObjects ReportObjects { get; } = new ReportObjects();
    }
}
