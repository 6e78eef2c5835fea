// Stand-in for the report engine's objects of a report layout.
using System.Collections.Generic;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportObjects : List<ReportObject>
    {
    }
}
