/*
 * Tests the spatial export plug-in on a schema that holds report definitions with their
 * parameters, a job with a perimeter polygon, and three parcels. Open builds the schema and starts
 * the application with the plug-in's assembly. InDialog runs the open command and hands the shown
 * dialog to the test body, closing it afterwards if it is still visible. Inside the dialog, radio
 * buttons choose how a perimeter is built, btnDefine stores it in TB_PERIMETER, and btnOk runs the
 * chosen report, whose name and parameters appear in the document's report engine previews. The
 * perimeter rows are read by SQL while the dialog is still open, because the table is empty again
 * once the dialog ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Doc.Topologies;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.SpatialExportTool;
using NetTopologySuite.IO;
using Tests.CrystalReport;
using Xunit;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Document = Autodesk.Map.IM.Forms.Document;
using PlugIn = Autodesk.Map.IM.SpatialExportTool.PlugIn;

namespace Tests.SpatialExportTool
{
    [Collection("Framework start")]
    public class SpatialExportTests
    {
        /// <summary>
        /// Report 3 belongs to another module, so the dialog must leave it out. Report 4's name
        /// holds a quote, doubled here for SQL. Only reports 1 and 4 have a SPATIALMASK parameter.
        /// </summary>
        private const string Reports = @"
CREATE TABLE TB_RPT_REPORT (ID INTEGER PRIMARY KEY, NAME TEXT, CAPTION TEXT, CATEGORY TEXT, MODULNAME TEXT);
INSERT INTO TB_RPT_REPORT VALUES (1, 'PARCELS', 'Parcels in perimeter', NULL, 'Autodesk.Map.IM.SpatialExportTool'),
  (2, 'STREETS', 'Streets', NULL, 'Autodesk.Map.IM.SpatialExportTool'), (3, 'OTHER', 'Other module', NULL, 'Other'),
  (4, 'O''BRIEN', 'Tenants', NULL, 'Autodesk.Map.IM.SpatialExportTool');
CREATE TABLE TB_RPT_PARAMETER (ID INTEGER PRIMARY KEY, REPORT_ID INTEGER, NAME TEXT);
INSERT INTO TB_RPT_PARAMETER VALUES (1, 1, 'PERIMETERID'), (2, 1, 'SPATIALMASK'), (3, 2, 'PERIMETERID'), (4, 3, 'PERIMETERID'),
  (5, 4, 'PERIMETERID'), (6, 4, 'SPATIALMASK');
CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER);
INSERT INTO TB_JOB VALUES (15, 'Street works', 0);
CREATE TABLE TB_JOB_PERIMETER (ID INTEGER PRIMARY KEY, JOB_ID INTEGER, TYPE TEXT, GEOM GEOMETRY);
INSERT INTO TB_JOB_PERIMETER VALUES (1, 15, 'MainPerimeter', 'POLYGON ((0 0, 10 0, 10 10, 0 10, 0 0))');
CREATE TABLE PARCEL (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
INSERT INTO PARCEL VALUES (1, 'POLYGON ((0 0, 4 0, 4 4, 0 4, 0 0))'), (2, 'POLYGON ((4 0, 8 0, 8 4, 4 4, 4 0))'),
  (3, 'POLYGON ((20 20, 24 20, 24 24, 20 24, 20 20))');";

        /// <summary>
        /// Kept apart so that a schema can leave TB_PERIMETER out, which makes the command refuse
        /// to open.
        /// </summary>
        private const string Perimeters = "CREATE TABLE TB_PERIMETER (ID INTEGER PRIMARY KEY, GEOM GEOMETRY);";

        /// <summary>
        /// Each call makes a new folder and schema, so no test sees another test's rows.
        /// </summary>
        private static Document Open(string schema = Perimeters + Reports)
        {
            return OracleWorkspace.Open(OracleWorkspace.CreateSchema(schema), typeof(PlugIn).Assembly);
        }

        private static ICommandRegistry Registry(Document document)
        {
            return document.Application.Services.GetService<ICommandRegistry>();
        }

        /// <summary>Opens the dialog with the command and hands it to the action while it is shown; gives the messages shown.</summary>
        private static List<string> InDialog(Document document, Action<Form> act)
        {
            // Executing the command shows the dialog modally, so only the timer inside WithDialogs
            // can reach it while Execute is still running.
            return OracleWorkspace.WithDialogs(() => Registry(document).Execute("TBSPATIALREPORTOPEN"), dialog =>
            {
                try
                {
                    act(dialog);
                }
                finally
                {
                    // The body may already have ended the dialog. Closing only a visible dialog
                    // avoids closing it a second time.
                    if (dialog.Visible)
                        dialog.Close();
                }
            });
        }

        private static void Check(Form dialog, string radioButton)
        {
            // Setting Checked runs the dialog's change handlers, which is how choosing the job
            // perimeter stores it at once.
            OracleWorkspace.Control<RadioButton>(dialog, radioButton).Checked = true;
        }

        private static void Click(Form dialog, string button)
        {
            // PerformClick runs the button's click handlers just as a user click would.
            OracleWorkspace.Control<Button>(dialog, button).PerformClick();
        }

        private static List<object[]> Perimeter(Document document)
        {
            return OracleWorkspace.Rows(document, "SELECT ID, GEOM FROM TB_PERIMETER");
        }

        [Fact]
        public void PlugInServesOracleDocumentsWithMenuItemAndCommand()
        {
            Document document = Open();

            // Exactly one plug-in instance serves an Oracle document.
            Assert.Single(document.PlugIns.OfType<PlugIn>());
            Assert.Contains("Spatial Export", document.Menus.Item(DocumentContextMenuType.DocumentViewContextMenu).MenuItems.Select(i => i.Text));
            ICommandExecutable executable;
            Assert.True(Registry(document).CreateCommandExecutable("TBSPATIALREPORTOPEN", document.Name, out executable));

            document.Application.Documents.Close(document.Name);
            // Once the document is closed, the command can no longer be created for its name.
            Assert.False(Registry(document).CreateCommandExecutable("TBSPATIALREPORTOPEN", document.Name, out executable));

            string file = Path.Combine(Path.GetTempPath(), "se" + Guid.NewGuid().ToString("N") + ".sqlite");
            Document sqlite = OracleWorkspace.Open(new SQLite { FileName = file }, typeof(PlugIn).Assembly);
            // A SQLite document gets no instance of the plug-in.
            Assert.Empty(sqlite.PlugIns.OfType<PlugIn>());
        }

        [Fact]
        public void CommandOpensTheDialogOnlyWithAllRightsOnThePerimeterTable()
        {
            Document document = Open();
            string shown = null;
            // With TB_PERIMETER present, the dialog opens and no message box is shown.
            Assert.Empty(InDialog(document, dialog => shown = dialog.GetType().Name + ": " + dialog.Text));
            Assert.Equal("MainForm: Spatial Export", shown);

            // Without TB_PERIMETER, the privilege check fails. Only a message box appears, and the
            // menu item leads to the same check as the command.
            document = Open(Reports);
            List<string> messages = OracleWorkspace.WithDialogs(
                () => document.Menus.Item(DocumentContextMenuType.DocumentViewContextMenu).MenuItems.Single(i => i.Text == "Spatial Export").PerformClick());
            Assert.Equal(new[] { "Spatial Export: Could not start spatial export because you do not have the required READ privilege for the required table TB_PERIMETER." }, messages);
        }

        [Fact]
        public void WindowPerimeterIsStoredAndTheChosenReportRunsWithItUntilTheDialogCloses()
        {
            Document document = Open();
            // The map must be connected for the queued picks to be taken as the window's corners.
            document.Map.Connected = true;
            // The picks (2, 1) and (0, 3) are opposite corners. The stored polygon spans x from 0
            // to 2 and y from 1 to 3, starting at the lower-left corner.
            document.Map.Picks.Enqueue(new Point(2, 1));
            document.Map.Picks.Enqueue(new Point(0, 3));
            List<object[]> stored = null;

            InDialog(document, dialog =>
            {
                // Only this module's reports are listed, by caption and in id order. OTHER is left
                // out.
                Assert.Equal(new[] { "Parcels in perimeter", "Streets", "Tenants" }, OracleWorkspace.Control<ComboBox>(dialog, "cmbReport").Items
                    .Cast<KeyValuePair<string, string>>().Select(p => p.Value));
                Check(dialog, "rbWindowPerimeter");
                Click(dialog, "btnDefine");
                // Read before btnOk, since the row is gone once the dialog ends, as the last
                // assertion checks.
                stored = Perimeter(document);
                Click(dialog, "btnOk");
            });

            // An empty perimeter table gives the first perimeter id 1.
            Assert.Equal(1L, Convert.ToInt64(stored.Single()[0]));
            Assert.Equal("POLYGON ((0 1, 2 1, 2 3, 0 3, 0 1))", stored.Single()[1]);
            // The preview holds the report name, then each parameter name followed by its value:
            // the stored id 1 and the default mask.
            Assert.Equal(new[] { "PARCELS", "PERIMETERID", "1", "SPATIALMASK", "ANYINTERACT" }, document.ReportEngine.Previews.Single());
            Assert.Empty(Perimeter(document));
        }

        private static Polygon Square(double x)
        {
            // A 4 by 4 square starting at x. Square(0) and Square(4) share the edge at x = 4.
            return new Polygon(new[] { new LinePoint(x, 0), new LinePoint(x + 4, 0), new LinePoint(x + 4, 4), new LinePoint(x, 4), new LinePoint(x, 0) });
        }

        [Fact]
        public void PickedFeaturesAndTopologyAreasAreUnitedInOnePerimeterRow()
        {
            // A row with id 41 already exists, so the perimeter that gets defined takes the next
            // id, 42.
            Document document = Open(Perimeters + "INSERT INTO TB_PERIMETER VALUES (41, NULL);" + Reports);
            var parcels = new FeatureClass(document.Connection, "PARCEL");
            // The area topology over PARCEL lets the topology option find the areas that touch a
            // selected line.
            document.Connection.Topologies.Add(new AreaTopology("Parcels", parcels, null));
            document.Map.Connected = true;
            var stored = new List<List<object[]>>();

            InDialog(document, dialog =>
            {
                document.Map.Selection.Add(new Feature(parcels, 1, Square(0)));
                document.Map.Selection.Add(new Feature(parcels, 2, Square(4)));
                Check(dialog, "rbRefFeaturePerimeter");
                Click(dialog, "btnDefine");
                stored.Add(Perimeter(document));

                // The areas touching the selected line; the same row is overwritten.
                document.Map.Selection.Clear();
                // The line runs along x = 4, the edge that parcels 1 and 2 share, so both areas
                // touch it.
                document.Map.Selection.Add(new Feature(null, 1, new LineString(new[] { new LinePoint(4, 0), new LinePoint(4, 4) })));
                Check(dialog, "rbTopologyPerimeter");
                Click(dialog, "btnDefine");
                stored.Add(Perimeter(document));
            });

            foreach (List<object[]> rows in stored)
            {
                // In both cases row 42 holds the union: two 4 by 4 squares side by side make one 8
                // by 4 polygon with an area of 32.
                object[] row = rows.Single(r => Convert.ToInt64(r[0]) == 42);
                var union = new WKTReader().Read((string)row[1]);
                Assert.Equal("Polygon", union.GeometryType);
                Assert.Equal(32, union.Area, 6);
            }
            // One row is left once the dialog ends, although the dialog had stored a second one.
            Assert.Single(Perimeter(document));
        }

        [Fact]
        public void SpatialMaskAndPerimeterIdFollowTheChosenOptions()
        {
            Document document = Open();
            // The job perimeter option takes its polygon from this job's row in TB_JOB_PERIMETER.
            document.Connection.Jobs.Selected = document.Connection.Jobs[15];
            List<object[]> stored = null;

            InDialog(document, dialog =>
            {
                // The job perimeter is stored as soon as it is chosen.
                Check(dialog, "rbJobPerimeter");
                // Read right after the option is chosen, without any btnDefine click.
                stored = Perimeter(document);
                Check(dialog, "rbComposite");
                // A composite mask without any operator does not run.
                Click(dialog, "btnOk");
                // The first click added no preview.
                Assert.Empty(document.ReportEngine.Previews);
                OracleWorkspace.Control<CheckBox>(dialog, "cbOn").Checked = true;
                OracleWorkspace.Control<CheckBox>(dialog, "cbCoveredBy").Checked = true;
                // The checked operators are joined with '+' as COVEREDBY then ON, even though ON
                // was checked first.
                Click(dialog, "btnOk");
            });
            // A second opening that defines no perimeter and keeps the default mask.
            InDialog(document, dialog => Click(dialog, "btnOk"));

            Assert.Equal("POLYGON ((0 0, 10 0, 10 10, 0 10, 0 0))", stored.Single()[1]);
            // The job perimeter got id 1 because the table was empty.
            Assert.Equal(new[] { "PARCELS", "PERIMETERID", "1", "SPATIALMASK", "COVEREDBY+ON" }, document.ReportEngine.Previews[0]);
            // Without a perimeter the report gets id 0.
            Assert.Equal(new[] { "PARCELS", "PERIMETERID", "0", "SPATIALMASK", "ANYINTERACT" }, document.ReportEngine.Previews[1]);
        }

        [Fact]
        public void ReportRunSetsTheMaskOnlyWhereTheReportHasIt()
        {
            Document document = Open();
            string file = Path.Combine(Path.GetTempPath(), "se" + Guid.NewGuid().ToString("N") + ".txt");
            // SpatialExport runs a report by name directly, without the dialog.
            var export = new SpatialExport(document);

            // The output lists the caption and then each parameter as NAME=VALUE, one per line.
            export.Run("PARCELS", 5, "INSIDE+ON", new OutputAdapter(file));
            Assert.Equal(new[] { "Parcels in perimeter", "PERIMETERID=5", "SPATIALMASK=INSIDE+ON" }, File.ReadAllLines(file));

            // STREETS has no SPATIALMASK parameter, so the mask that is passed in is dropped.
            export.Run("STREETS", 6, "INSIDE", new OutputAdapter(file));
            Assert.Equal(new[] { "Streets", "PERIMETERID=6" }, File.ReadAllLines(file));

            // The name with a quote still finds report 4.
            export.Run("O'BRIEN", 7, "ON", new OutputAdapter(file));
            Assert.Equal(new[] { "Tenants", "PERIMETERID=7", "SPATIALMASK=ON" }, File.ReadAllLines(file));

            File.Delete(file);
            // An unknown name writes nothing, so the file just deleted is not created again.
            export.Run("UNKNOWN", 8, "ON", new OutputAdapter(file));
            Assert.False(File.Exists(file));
        }
    }
}
