/*
 * Fills a named report's parameters with a perimeter id and, when the report defines it, a spatial
 * mask, then passes the report to an IReportAdapter for output. Run looks the report up through
 * the document's report engine, and ExistsParameter queries the report tables to decide whether
 * the mask applies.
 */
using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Forms;

namespace Autodesk.Map.IM.SpatialExportTool
{
    public class SpatialExport
    {
         public const string PRM_PERIMETER = "PERIMETERID";
        public const string PRM_MASK = "SPATIALMASK";
        public const string MODULE_NAME = "Autodesk.Map.IM.SpatialExportTool";
        
        private Forms.Document _document;
       

        public SpatialExport(Forms.Document document)
        {
                _document = document;
        }

        public void Run(string reportName, long perimeterId, string spatialMask, IReportAdapter reportAdapter)
        {
                        Forms.Report.Report report = _document.ReportEngine.Reports().Item(reportName);
    
                        // An unknown report name skips the adapter entirely and raises no error.
                        if (report != null)
                        {
                            report.SetParameter(PRM_PERIMETER, Convert.ToString(perimeterId));
                            // Reports without a SPATIALMASK row in TB_RPT_PARAMETER get only the
                            // perimeter id.
                            if (ExistsParameter(_document.Connection, reportName, PRM_MASK))
                            {
                                report.SetParameter(PRM_MASK, spatialMask);
                            }

                         reportAdapter.Generate(report);
                    }
            
        }

        private bool ExistsParameter(TBConnection conn, string reportName, string parameterName)
        {

			const string SELECT_REPORT_PARAMETER = @"SELECT 1 FROM TB_RPT_REPORT R INNER JOIN TB_RPT_PARAMETER P ON R.id=P.report_id WHERE R.name='{0}' AND P.name='{1}'";
			string sql = string.Format(SELECT_REPORT_PARAMETER, QuoteLiteral(reportName), QuoteLiteral(parameterName));

            using (Command cmd = new Command(sql, conn))
            using (DataReader dr = cmd.ExecuteReader())
            {
                // True when the join yields at least one row, so duplicate parameter rows still
                // count as present.
                return dr.Read();
            }
		}

        private static string QuoteLiteral(string value)
        {
            // Doubles single quotes so the value fits inside a quoted SQL literal, e.g. it's
            // becomes it''s; null becomes empty.
            return (value ?? string.Empty).Replace("'", "''");
        }

    }
}
