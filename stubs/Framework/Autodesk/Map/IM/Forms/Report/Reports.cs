// Stand-in for the framework's list of reports.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Forms.Report
{
    public class Reports : IEnumerable<Report>
    {
        private readonly List<Report> reports;

        internal Reports(List<Report> reports)
        {
            this.reports = reports;
        }

        public int Count => reports.Count;

        public IEnumerator<Report> GetEnumerator() => reports.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
