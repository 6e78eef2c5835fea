// Stand-in for the framework's report engine of a document: the reports of the TB_RPT_REPORT table (ID, NAME, CAPTION, CATEGORY, MODULNAME; their parameters in TB_RPT_PARAMETER); the report viewer is not rebuilt, a preview is kept with its parameters and logged.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Map.IM.Data;
using log4net;

namespace Autodesk.Map.IM.Forms.Report
{
    public class ReportEngine
    {
        internal const string ReportTable = "TB_RPT_REPORT";

        private static readonly ILog log = LogManager.GetLogger(typeof(ReportEngine));

        private readonly TBConnection connection;

        internal ReportEngine(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The previews asked for so far: each the report's name, then parameter names and values in turn.</summary>
        public IList<string[]> Previews { get; } = new List<string[]>();

        /// <summary>The reports of the category, in table order.</summary>
        public Reports Reports(string category)
        {
            return Read(" WHERE CATEGORY = @P1", category);
        }

        /// <summary>All reports of the document, in table order.</summary>
        public Reports Reports()
        {
            return Read("");
        }

        private Reports Read(string filter, params object[] values)
        {
            var reports = new List<Report>();
            if (new DBTable(connection, ReportTable).Exists())
                reports.AddRange(connection.QueryRows("SELECT NAME, CAPTION FROM " + ReportTable + filter, values)
                    .Select(row => new Report(this, System.Convert.ToString(row["NAME"], CultureInfo.InvariantCulture), System.Convert.ToString(row["CAPTION"], CultureInfo.InvariantCulture))));
            return new Reports(reports);
        }

        /// <summary>Previews the report with the given parameter names and values (logged, as there is no viewer).</summary>
        public void PreView(string reportName, params string[] parameterNamesAndValues)
        {
            Previews.Add(new[] { reportName }.Concat(parameterNamesAndValues).ToArray());
            log.Info("Report preview: " + string.Join(" ", Previews.Last()));
        }
    }
}
