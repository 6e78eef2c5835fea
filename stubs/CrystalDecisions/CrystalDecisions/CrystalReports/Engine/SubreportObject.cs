// Stand-in for the report engine's subreport object of a report layout: opens the subreport it names.
namespace CrystalDecisions.CrystalReports.Engine
{
    public class SubreportObject : ReportObject
    {
        private readonly ReportDocument owner;

        internal SubreportObject(ReportDocument owner, string subreportName)
        {
            this.owner = owner;
            Name = SubreportName = subreportName;
        }

        public string SubreportName { get; }

        public ReportDocument OpenSubreport(string subreportName)
        {
            return owner.OpenSubreport(subreportName);
        }
    }
}
