// Stand-in for the report engine's tables of a report, in the order the report file lists them.
using System.Collections.Generic;
using System.Linq;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class Tables : List<Table>
    {
        /// <summary>The table of the given name, or null.</summary>
        public Table this[string name] => this.FirstOrDefault(t => t.Name == name);
    }
}
