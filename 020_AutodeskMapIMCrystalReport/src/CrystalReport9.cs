/*
 * Opens a Crystal Reports file from the application's report directory and shows it in a modal
 * viewer, logged on with the current document's Oracle connection. A report is chosen either by an
 * ID, whose file name and parameter string are read from TB_REPORT_DEF and parsed into the
 * parameter arrays, or directly by name with caller-supplied parameter names and values.
 * openReport and the four-argument CallReport both copy the connection's user, password, service
 * name and database onto every table of the main report and its subreports before display. Each
 * call blocks until the viewer is closed, then disposes it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Map.IM.CrystalReport.Properties;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Data.Provider;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;

namespace Autodesk.Map.IM.CrystalReport {
    public class CrystalReport9 {
        private Document _document;
        /// <summary>
        /// Parallel to _parameterValues: the name at index i pairs with the value at the same
        /// index, and a null name means that slot is skipped when values are set.
        /// </summary>
        private string[] _parameter;
        private string[] _parameterValues;
        /// <summary>
        /// File name relative to the application's report directory; openReport reads it, so it
        /// must be set before openReport runs.
        /// </summary>
        private string _reportName = "";
        private string _internalName = "";

        public CrystalReport9(Document actDocument) {
            _document = actDocument;
        }

        /// <summary>
        /// load DB definition from the table TB_REPORT_DEF and start report
        /// </summary>
        /// <param name="reportID">ID of the report definition to be started</param>
        public void CallReport(long reportID) {
            // Must run first, because it fills _reportName and the parameter arrays that
            // openReport reads.
            loadReportDefintion(reportID);
            openReport();
        }

        /// <summary>
        /// set the given parameters and start report
        /// </summary>
        /// <param name="reportName"></param>
        public void CallReport(string[] arrParameter, long[] arrParameterValue, string reportName) {
            _parameter = arrParameter;
            // Values are converted to strings so both overloads leave _parameterValues in the same
            // form that openReport passes on.
            _parameterValues = new string[arrParameterValue.Length];
            for (int ii = 0; ii < arrParameterValue.Length; ii++) {
                _parameterValues[ii] = Convert.ToString(arrParameterValue[ii]);
            }

            _reportName = reportName;

            openReport();
        }

        /// <summary>
        /// load report viewer
        /// </summary>
        private void openReport() {
            //get DB connection
            Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.Oracle oracleID = (Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.Oracle)_document.Connection.Identifier;

            // An empty service name stops the call with a message before the report file is looked
            // at.
            if (oracleID.ServiceName.CompareTo("") == 0) {
                MessageBox.Show(Resources.msgSetServiceName);
                return;
            }

            string reportDirectory = _document.Application.ReportDirectory;
            // If _reportName is empty (for example, no TB_REPORT_DEF row matched), this is just
            // the directory, and File.Exists returns false for a directory, so the file-not-found
            // warning is shown.
            string fullPath = Path.Combine(reportDirectory, _reportName);
            if (File.Exists(fullPath) == false) {
                MessageBox.Show(Resources.msgFileNotFound, Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Report rpt = new Report(fullPath);

            rpt.oRpt.DataSourceConnections.Clear();

            ConnectionInfo conInfo = new ConnectionInfo();

            conInfo.DatabaseName = _document.Connection.Database.ToString();
            conInfo.UserID = oracleID.UserName.ToString();
            conInfo.ServerName = oracleID.ServiceName.ToString();
            conInfo.Password = oracleID.Password.ToString();

            if (_parameter != null) {
                for (int ii = 0; ii < _parameter.GetLength(0); ii++) {
                    // Null names come from entries that parseParameter could not split into
                    // exactly one name and one value.
                    if (_parameter[ii] != null) {
                        rpt.oRpt.SetParameterValue(_parameter[ii], _parameterValues[ii]);
                    }
                }
            }

            foreach (Table tbl in rpt.oRpt.Database.Tables) {
                TableLogOnInfo currentLogOnInfo = new TableLogOnInfo();

                // currentLogOnInfo is taken from the table itself, so the table's other log-on
                // settings are kept and only the credentials below are changed.
                currentLogOnInfo = rpt.oRpt.Database.Tables[tbl.Name].LogOnInfo;

                ConnectionInfo found = new ConnectionInfo();
                // found is the ConnectionInfo object held by currentLogOnInfo, so setting its
                // fields changes the log-on info applied below.
                found = currentLogOnInfo.ConnectionInfo;

                found.DatabaseName = conInfo.DatabaseName;
                found.ServerName = conInfo.ServerName;
                found.Password = conInfo.Password;
                found.UserID = conInfo.UserID;

                rpt.oRpt.Database.Tables[tbl.Name].ApplyLogOnInfo(currentLogOnInfo);

                // Qualifies the table with the user name, e.g. user U1 and location T_A gives
                // U1.T_A.
                tbl.Location = conInfo.UserID + "." + tbl.Location;
                tbl.TestConnectivity();
            }

            // Only subreport log-on failures are caught here; a LogOnException from the main-table
            // loop above is not.
            try {
                foreach (ReportObject robj in rpt.oRpt.ReportDefinition.ReportObjects) {
                    if (robj is SubreportObject) {
                        TableLogOnInfo currentLogOnInfo = new TableLogOnInfo();
                        // Each subreport table gets a new log-on info built only from conInfo, not
                        // from the table's own settings.
                        currentLogOnInfo.ConnectionInfo = conInfo;
                        SubreportObject subObj = robj as SubreportObject;
                        ReportDocument subDoc = new ReportDocument();

                        subDoc = subObj.OpenSubreport(subObj.SubreportName);
                        foreach (Table tbl in subDoc.Database.Tables) {
                            tbl.ApplyLogOnInfo(currentLogOnInfo);
                            tbl.Location = conInfo.UserID + "." + tbl.Location;
                            tbl.TestConnectivity();
                        }
                    }
                }

            } catch (LogOnException ex) {
                MessageBox.Show(ex.Message);
            }

            rpt.crViewer.ReportSource = rpt.oRpt;
            rpt.crViewer.Refresh();
            // ShowDialog blocks until the user closes the viewer; Dispose then closes and releases
            // the report document.
            rpt.ShowDialog();
            rpt.Dispose();
        }

        /// <summary>
        /// load report viewer
        /// </summary>
        public void CallReport(string[] arrParameter, long[] arrParameterValue, string reportName, string[] subReportNames) {
            //get DB connection
            Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.Oracle oracleID = (Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.Oracle)_document.Connection.Identifier;

            if (oracleID.ServiceName.CompareTo("") == 0) {
                MessageBox.Show(Resources.msgSetServiceName);
                return;
            }

            if (arrParameter.GetLength(0) == arrParameterValue.GetLength(0)) {
                string reportDirectory = _document.Application.ReportDirectory;
                string fullPath = Path.Combine(reportDirectory, reportName);
                if (File.Exists(fullPath) == false) {
                    MessageBox.Show(Resources.msgFileNotFound, Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Report rpt = new Report(fullPath);

                ConnectionInfo conInfo = new ConnectionInfo();

                conInfo.DatabaseName = _document.Connection.Database.ToString();
                conInfo.UserID = oracleID.UserName.ToString();
                conInfo.ServerName = oracleID.ServiceName;
                conInfo.Password = oracleID.Password.ToString();

                TableLogOnInfo currentLogOnInfo = new TableLogOnInfo();

                currentLogOnInfo.ConnectionInfo = conInfo;

                for (int ii = 0; ii < arrParameter.GetLength(0); ii++) {
                    // Each parameter is set once per subreport name, so with no subreport names no
                    // parameter is set.
                    foreach (string s in subReportNames) {
                        // The long value is passed unconverted, unlike the string values used by
                        // openReport.
                        rpt.oRpt.SetParameterValue(arrParameter[ii], arrParameterValue[ii], s);
                    }
                }

                try {
                    foreach (Table tbl in rpt.oRpt.Database.Tables) {
                        tbl.ApplyLogOnInfo(currentLogOnInfo);
                        tbl.Location = currentLogOnInfo.ConnectionInfo.UserID + "." + tbl.Location;
                        tbl.TestConnectivity();
                    }

                    foreach (ReportObject robj in rpt.oRpt.ReportDefinition.ReportObjects) {
                        if (robj is SubreportObject) {
                            currentLogOnInfo = new TableLogOnInfo();
                            currentLogOnInfo.ConnectionInfo = conInfo;
                            SubreportObject subObj = robj as SubreportObject;
                            ReportDocument subDoc = new ReportDocument();

                            subDoc = rpt.oRpt.OpenSubreport(subObj.SubreportName);
                            foreach (Table tbl in subDoc.Database.Tables) {
                                tbl.ApplyLogOnInfo(currentLogOnInfo);
                                tbl.Location = currentLogOnInfo.ConnectionInfo.UserID + "." + tbl.Location;
                                tbl.TestConnectivity();
                            }
                        }
                    }

                } catch (LogOnException ex) {
                    MessageBox.Show(ex.Message);
                }

                rpt.crViewer.Refresh();
                rpt.crViewer.ReportSource = rpt.oRpt;
                rpt.ShowDialog();
                rpt.Dispose();
            }
        }

        private void loadReportDefintion(long ID) {
            // Stays empty if no row matches, which skips parsing below.
            string parameter = "";
            _reportName = "";
            _parameter = null;

            // NAME is upper-cased before it is stored in _internalName. If no row matches, the
            // report name stays empty and _internalName keeps its previous value.
            string SQL = "select FILE_NAME, PARAMETER, upper(NAME) from TB_REPORT_DEF where ID = " + ID;
            using (Command cmd = new Command(SQL, _document.Connection)) {
                using (DataReader rd = cmd.ExecuteReader()) {
                    if (rd.Read()) {
                        _reportName = rd[0].ToString();
                        parameter = rd[1].ToString();
                        _internalName = rd[2].ToString();
                    }
                }
            }

            // With an empty PARAMETER column, _parameter stays null, so no parameters are set.
            if (parameter.Length > 0) {
                parseParameter(parameter);
            }
        }

        private void parseParameter(string parameter) {
            int iCounter = 0;

            // The #JOB_ID placeholder is replaced with the ID of the selected job before
            // splitting, e.g. "P_JOB=#JOB_ID;P_X=5" with job 42 gives P_JOB=42 and P_X=5.
            string sParameter = parameter.Replace("#JOB_ID", _document.Connection.Jobs.Selected.ID.ToString());

            string[] sTemp = sParameter.Split(';');

            // Both arrays are sized to the number of entries, including empty ones, so a trailing
            // ';' adds one null slot.
            _parameter = new string[sTemp.Length];
            _parameterValues = new string[sTemp.Length];

            foreach (string s in sTemp) {
                string[] sTemp2 = s.Split('=');
                // An entry with no '=' or more than one '=' leaves its slot null, but iCounter
                // still advances so later pairs keep their positions.
                if (sTemp2.Length == 2) {
                    _parameter[iCounter] = sTemp2[0];
                    _parameterValues[iCounter] = sTemp2[1];
                }
                iCounter++;
            }
        }
    }
}
