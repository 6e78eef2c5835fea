// Stand-in for the framework's list of reports.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>The report of the given name, or null.</summary>
        public Report Item(string name) => reports.FirstOrDefault(r => r.Name == name);

        public IEnumerator<Report> GetEnumerator() => reports.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
