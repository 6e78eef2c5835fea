/*
 * Tests the report caller against a schema made fresh for each test. Start builds the job and
 * report-definition tables, writes one report file whose layout has two subreports, opens the
 * schema as a document and selects job 15. Shown wraps each call so that message boxes are
 * collected rather than left blocking, and the viewer's page text is captured before the viewer is
 * closed. The assertions compare that text, which lists the parameters and each table's qualified
 * name and log-on under the report or subreport that holds them, and the warnings shown.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Map.IM.CrystalReport;
using Xunit;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Document = Autodesk.Map.IM.Forms.Document;

namespace Tests.CrystalReport
{
    [Collection("Framework start")]
    public class CrystalReportTests
    {
        /// <summary>
        /// Definition 1 has a parameter string with a #JOB_ID entry, a plain value and an entry
        /// holding two '=' signs. Definition 2 names a file that is never written. Definition 3
        /// names the same report file as definition 1 but has no parameters.
        /// </summary>
        private const string Schema = @"
CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER);
INSERT INTO TB_JOB VALUES (15, 'Street works', 0);
CREATE TABLE TB_REPORT_DEF (ID INTEGER PRIMARY KEY, NAME TEXT, FILE_NAME TEXT, PARAMETER TEXT);
INSERT INTO TB_REPORT_DEF VALUES (1, 'Jobs', 'jobs.rpt', 'JOB=#JOB_ID;TYPE=2;URL=a=b'), (2, 'Missing', 'missing.rpt', NULL), (3, 'Plain', 'jobs.rpt', NULL);";

        /// <summary>
        /// Written as jobs.rpt. The second subreport gives its table a Location that differs from
        /// its Name, and the expected viewer text reports that Location, TB_OWNER.
        /// </summary>
        private const string JobReport = @"<Report Title='Jobs'>
  <Table Name='TB_JOB' />
  <Subreport Name='Perimeters'><Table Name='TB_JOB_PERIMETER' /></Subreport>
  <Subreport Name='Owners'><Table Name='OWNER' Location='TB_OWNER' /></Subreport>
</Report>";

        private static Document Start(string serviceName = "orcl")
        {
            // CreateSchema points the report folder into a new temporary folder, so WriteReport
            // must come after it for the file to land beside this schema.
            Oracle identifier = OracleWorkspace.CreateSchema(Schema, serviceName);
            OracleWorkspace.WriteReport("jobs.rpt", JobReport);
            Document document = OracleWorkspace.Open(identifier);
            // This selection is what #JOB_ID resolves to in definition 1, giving JOB = 15 in the
            // viewer.
            document.Connection.Jobs.Selected = document.Connection.Jobs[15];
            return document;
        }

        /// <summary>Runs the report call and gives the text its viewer shows (null when none opens) and the messages shown.</summary>
        private static string Shown(System.Action call, out List<string> messages)
        {
            string shown = null;
            // Every modal dialog that is not a message box comes here, so shown stays null when no
            // viewer opens.
            messages = OracleWorkspace.WithDialogs(call, dialog =>
            {
                shown = OracleWorkspace.Control<TextBox>(dialog, "page").Text;
                // Closing the viewer lets the modal report call return; otherwise the call would
                // not end.
                dialog.Close();
            });
            return shown;
        }

        [Fact]
        public void ReportByIdShowsTheDefinitionsFileWithItsParametersAndTheSchemasLogOn()
        {
            Document document = Start();
            List<string> messages;

            string shown = Shown(() => new CrystalReport9(document).CallReport(1), out messages);

            Assert.Empty(messages);
            // #JOB_ID is the selected job; an entry without exactly one '=' sets nothing.
            Assert.Equal("Jobs\r\n  JOB = 15\r\n  TYPE = 2\r\n  NE.TB_JOB (NE@orcl)\r\n"
                + "  Perimeters\r\n    NE.TB_JOB_PERIMETER (NE@orcl)\r\n  Owners\r\n    NE.TB_OWNER (NE@orcl)\r\n", shown);
        }

        [Fact]
        public void ReportWithGivenParametersSetsThemInTheReport()
        {
            Document document = Start();
            List<string> messages;

            // Names and values pair by position, so JOB gets 7 and PERIMETER gets 3. Both are set
            // on the main report only.
            string shown = Shown(() => new CrystalReport9(document).CallReport(new[] { "JOB", "PERIMETER" }, new long[] { 7, 3 }, "jobs.rpt"), out messages);

            Assert.StartsWith("Jobs\r\n  JOB = 7\r\n  PERIMETER = 3\r\n  NE.TB_JOB (NE@orcl)\r\n", shown);
        }

        [Fact]
        public void ReportWithSubreportNamesSetsTheParametersInEachNamedSubreport()
        {
            Document document = Start();
            List<string> messages;

            // With subreport names given, the parameters go into each named subreport and not into
            // the main report, as the expected text shows.
            string shown = Shown(() => new CrystalReport9(document).CallReport(new[] { "JOB" }, new long[] { 7 }, "jobs.rpt", new[] { "Perimeters", "Owners" }), out messages);

            Assert.Empty(messages);
            Assert.Equal("Jobs\r\n  NE.TB_JOB (NE@orcl)\r\n"
                + "  Perimeters\r\n    JOB = 7\r\n    NE.TB_JOB_PERIMETER (NE@orcl)\r\n  Owners\r\n    JOB = 7\r\n    NE.TB_OWNER (NE@orcl)\r\n", shown);
        }

        [Fact]
        public void MissingReportFileOrServiceNameShowsAMessageAndNoViewer()
        {
            List<string> messages;
            Document document = Start();
            // Definition 2 names missing.rpt, which was never written to the report folder.
            Assert.Null(Shown(() => new CrystalReport9(document).CallReport(2), out messages));
            Assert.Equal(new[] { "Warning: Report file not found" }, messages);

            Assert.Null(Shown(() => new CrystalReport9(document).CallReport(new[] { "JOB" }, new long[] { 7 }, "missing.rpt", new[] { "Owners" }), out messages));
            Assert.Equal(new[] { "Warning: Report file not found" }, messages);

            // Differing counts of names and values show nothing.
            Assert.Null(Shown(() => new CrystalReport9(document).CallReport(new[] { "JOB", "TYPE" }, new long[] { 7 }, "jobs.rpt", new[] { "Owners" }), out messages));
            // Unlike a missing file, the count mismatch raises no message box either.
            Assert.Empty(messages);

            // One instance called in turn: a definition without parameters, or with no row, takes nothing from the report before.
            var reused = new CrystalReport9(document);
            // This call sets PERIMETER = 3. The next call checks the text only up to the main
            // table, so a carried-over parameter line would break the match.
            Shown(() => reused.CallReport(new[] { "PERIMETER" }, new long[] { 3 }, "jobs.rpt"), out messages);
            Assert.StartsWith("Jobs\r\n  NE.TB_JOB (NE@orcl)\r\n", Shown(() => reused.CallReport(3), out messages));
            // TB_REPORT_DEF has no row with id 4, and that gives the same warning as a missing
            // file.
            Assert.Null(Shown(() => reused.CallReport(4), out messages));
            Assert.Equal(new[] { "Warning: Report file not found" }, messages);

            // A fresh schema with an empty service name. Here exactly one message, asking for the
            // service name to be changed, appears instead of the viewer.
            document = Start(serviceName: "");
            Assert.Null(Shown(() => new CrystalReport9(document).CallReport(1), out messages));
            Assert.Single(messages);
            Assert.Contains("Please change ServiceName", messages[0]);
        }
    }
}
