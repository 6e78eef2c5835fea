/*
 * Drives the polygon/line definition dialog through its plug-in command on a SQLite document built
 * from the shipped script plus test data. It then checks which features got vertex rows in
 * TB_SURFACE_DEF and which report was previewed. Features are chosen by a job perimeter, a drawn
 * geometry or the map selection. Each chosen outline is written vertex by vertex, with the FID of
 * the marker lying at that vertex, or 0 when none does. WithDialog opens a document, runs the
 * command, hands over the dialog and a SearchUser that drives its controls, and closes both
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Data;
using DocumentContextMenuType = Autodesk.Map.IM.Forms.DocumentContextMenuType;
using NamedMenuItemType = Autodesk.Map.IM.Forms.NamedMenuItemType;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Reports.SurfaceDefinition;
using Tests.FeatureSearch;
using Tests.IndustryModelDataEditor;
using Xunit;
using Document = Autodesk.Map.IM.Forms.Document;

namespace Tests.SurfaceDefinition
{
    /// <summary>The polygon/line definition dialog, opened by its plug-in's command on a document with parcels, boundaries and markers.</summary>
    [Collection("Framework start")]
    public class SurfaceSelectionTests
    {
        /// <summary>
        /// TB_SURFACE_CONFIG and TB_RPT_REPORT are only filled here, so they must come from the
        /// shipped script that runs first. Each config row names a class ID from TB_DICTIONARY and
        /// its point classes as text: '3' is MARKER, 99 has no class, and 'No points' lists none.
        /// BUILDING is 3D with a job buffer of 2; only job 2 has a perimeter, and job 3 is final.
        /// </summary>
        private const string Data = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT, JOB_ENABLED INTEGER, DIMENSION INTEGER, JOB_BUFFER REAL);
INSERT INTO TB_DICTIONARY VALUES (1, 'PARCEL', 'PolygonLayer', 1, 2, 0), (2, 'BOUNDARY', 'LineStringLayer', 0, 2, 0), (3, 'MARKER', 'Point', 0, 2, 0),
  (4, 'BUILDING', 'PolygonLayer', 1, 3, 2);
CREATE TABLE BUILDING (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
INSERT INTO BUILDING VALUES (30, 'POLYGON ((14 0, 16 0, 16 2, 14 2, 14 0))'), (31, 'POLYGON ((18 0, 19 0, 19 1, 18 0))');
CREATE TABLE PARCEL (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
INSERT INTO PARCEL VALUES (10, 'POLYGON ((0 0, 10 0, 10 10, 0 10, 0 0))'), (11, 'POLYGON ((20 0, 30 0, 30 10, 20 10, 20 0))');
CREATE TABLE BOUNDARY (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
INSERT INTO BOUNDARY VALUES (20, 'LINESTRING (0 0, 10 0)'), (21, 'LINESTRING (50 50, 60 60)');
CREATE TABLE MARKER (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
INSERT INTO MARKER VALUES (100, 'POINT (0 0)'), (101, 'POINT (10 0)'), (102, 'POINT (10 10)');
CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER);
INSERT INTO TB_JOB VALUES (1, 'Base', 0), (2, 'Open', 0), (3, 'Done', 1);
CREATE TABLE TB_JOB_PERIMETER (ID INTEGER PRIMARY KEY, JOB_ID INTEGER, TYPE TEXT, GEOM GEOMETRY);
INSERT INTO TB_JOB_PERIMETER VALUES (7, 2, 'MainPerimeter', 'POLYGON ((-1 -1, 15 -1, 15 15, -1 15, -1 -1))');
INSERT INTO TB_SURFACE_CONFIG VALUES ('Parcels', 1, '3'), ('Boundaries', 2, '3'), ('Markers', 3, '3'), ('Missing', 99, '3'), ('No points', 1, ''), ('Buildings', 4, '3');
INSERT INTO TB_RPT_REPORT (NAME, CAPTION, CATEGORY) VALUES ('Other', 'Zone list', 'OTHER'), ('ParcelList', 'Parcel list', 'SURFACE_DEFINITION');";

        /// <summary>Makes the document's database: the part's shipped tables, then <paramref name="data"/>.</summary>
        private static string CreateDatabase(string data)
        {
            // The connection is disposed before the document opens the file, and the data runs
            // after the shipped script in one command text.
            string file = Path.Combine(Path.GetTempPath(), "sd" + Guid.NewGuid().ToString("N") + ".sqlite");
            using (var connection = new TBConnection(new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite { FileName = file }))
            {
                connection.Open();
                Execute(connection, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SurfaceDefinition.sql")) + data);
            }
            return file;
        }

        private static void Execute(TBConnection connection, string sql)
        {
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Opens the document with the part's plug-in, runs its command and hands the dialog that opened to the test.</summary>
        private static void WithDialog(Action<Document, Form, SearchUser> test, string data = Data)
        {
            // Loads the plug-in assembly with the document so that DocumentPlugIn.CommandName can
            // be executed.
            Document document = Workspace.Open(CreateDatabase(data), typeof(SurfaceSelection).Assembly);
            try
            {
                document.Application.Services.GetService<ICommandRegistry>().Execute(DocumentPlugIn.CommandName);
                // Single requires exactly one such dialog to be open after the command.
                Form dialog = System.Windows.Forms.Application.OpenForms.OfType<SurfaceSelection>().Single();
                try
                {
                    test(document, dialog, new SearchUser(dialog));
                }
                finally
                {
                    // A test may close the dialog itself or through disposal, so Close only runs
                    // on a dialog that is still alive.
                    if (!dialog.IsDisposed) dialog.Close();
                }
            }
            finally
            {
                // The application is disposed even when the test throws.
                document.Application.Dispose();
            }
        }

        /// <summary>The vertex rows written for the feature: point FID (0 for none), X, Y in sequence order.</summary>
        private static string[] Vertices(Document document, long fid)
        {
            var rows = new List<string>();
            using (IDbCommand command = document.Connection.CreateCommand())
            {
                // The FID is concatenated as a number, and rows come in SEQUENCE order; a null
                // FID_POINT becomes 0, giving strings such as 100:0 0 or 0:0 10.
                command.CommandText = "SELECT FID_POINT, X, Y FROM TB_SURFACE_DEF WHERE FID_SURFACE = " + fid + " ORDER BY SEQUENCE";
                using (IDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        rows.Add((reader.IsDBNull(0) ? 0 : reader.GetInt64(0)) + ":" + reader.GetDouble(1) + " " + reader.GetDouble(2));
            }
            return rows.ToArray();
        }

        /// <summary>
        /// Each preview is a string array of report name, FILTER and filter expression; the result
        /// is null when nothing was previewed.
        /// </summary>
        private static string[] LastPreview(Document document) => document.ReportEngine.Previews.LastOrDefault();

        [Fact]
        public void TheDialogLoadsTheConfiguredClassesTheOpenJobsAndTheSortedReports()
        {
            WithDialog((document, dialog, user) =>
            {
                // Configs appear in insertion order, and the first one is selected.
                Assert.Equal(new[] { "Parcels", "Boundaries", "Markers", "Missing", "No points", "Buildings" }, user.Items("cmbLines"));
                Assert.Equal("Parcels", user.Find<ComboBox>("cmbLines").Text);
                // Job 1 comes first and again among the open jobs; the finished job is left out.
                Assert.Equal(new[] { "Base", "Base", "Open" }, user.Items("cmbJob"));
                Assert.Equal(0, user.Find<ComboBox>("cmbJob").SelectedIndex);
                // Only SURFACE_DEFINITION reports plus the dialog's own entry appear, in sorted
                // order; the OTHER-category report is left out.
                Assert.Equal(new[] { "Parcel list", "Polygon/Line Definition" }, user.Items("cmbReport"));
                Assert.True(user.Find<Button>("btnSelectSurface").Enabled);

                // The File menu entry opens the dialog too.
                dialog.Close();
                document.Menus.Item(DocumentContextMenuType.DesktopLayout).MenuItems.Item(NamedMenuItemType.File).MenuItems
                    .Single(i => i.Text == "Polygon/Line Definition").PerformClick();
                System.Windows.Forms.Application.OpenForms.OfType<SurfaceSelection>().Single().Close();
            });
        }

        [Fact]
        public void WithoutJobsOrReportsTheJobListAndTheSelectionAreOff()
        {
            WithDialog((document, dialog, user) =>
            {
                // This data replaces Data, so none of its jobs or feature rows are added, the
                // reports are deleted and a single config remains.
                Assert.False(user.Find<ComboBox>("cmbJob").Enabled);
                Assert.Empty(user.Items("cmbReport"));
                Assert.False(user.Find<Button>("btnSelectSurface").Enabled);
            }, "DELETE FROM TB_RPT_REPORT; INSERT INTO TB_SURFACE_CONFIG VALUES ('Parcels', 1, '3');");
        }

        [Fact]
        public void AJobPerimeterSelectsTheParcelsInsideItAndTheirVerticesAreDefinedReversedThenPreviewed()
        {
            WithDialog((document, dialog, user) =>
            {
                // Index 2 is job Open, the only job with a perimeter.
                user.Find<ComboBox>("cmbJob").SelectedIndex = 2;
                user.Choose("cmbReport", "Polygon/Line Definition");
                user.Find<CheckBox>("chbReversePoints").Checked = true;
                user.Click("btnSelectSurface");

                Assert.True(dialog.IsDisposed);
                // Parcel 10 lies inside the perimeter and parcel 11 outside it. The ring forward
                // is 0 0, 10 0, 10 10, 0 10; reversed from the same start it is 0 0, 0 10, 10 10,
                // 10 0. The corner 0 10 has no marker, hence 0, and the closing vertex gets no
                // row.
                Assert.Equal(new[] { "100:0 0", "0:0 10", "102:10 10", "101:10 0" }, Vertices(document, 10));
                Assert.Empty(Vertices(document, 11));
                // The chosen report's name is previewed, filtered to the defined FID.
                Assert.Equal(new[] { "SurfaceDefinition", "FILTER", "(FID_SURFACE in (10))" }, LastPreview(document));
            });
        }

        [Fact]
        public void ThreeDimensionalClassesAskTheSpatialQueryServiceWhichHonoursTheJobBuffer()
        {
            WithDialog((document, dialog, user) =>
            {
                user.Choose("cmbLines", "Buildings");
                user.Find<ComboBox>("cmbJob").SelectedIndex = 2;
                // Building 30 reaches x 16, past the perimeter edge at 15, yet is taken because it
                // lies within the class's job buffer of 2.
                user.Click("btnSelectSurface");
                Assert.Equal(4, Vertices(document, 30).Length);
                Assert.Equal("(FID_SURFACE in (30))", LastPreview(document)[2]);
            });
            WithDialog((document, dialog, user) =>
            {
                user.Choose("cmbLines", "Buildings");
                // 18.5 / 0.25 lies inside triangle 31; its three corners are written without the
                // closing point, and no marker lies on any of them.
                user.Find<Autodesk.Map.IM.FeatureSearch.FeatureSearchControl>("ggPFCSurface").SelectedGeometry = new Point(18.5, 0.25);
                user.Click("btnSelectSurface");
                Assert.Equal(new[] { "0:18 0", "0:19 0", "0:19 1" }, Vertices(document, 31));
            });
        }

        [Fact]
        public void ADrawnGeometryTakesTheParcelsWithinAPolygonOrTouchingAPoint()
        {
            WithDialog((document, dialog, user) =>
            {
                // Job "Base" has no perimeter, so the drawn polygon decides; parcel 10 only crosses it.
                var search = user.Find<Autodesk.Map.IM.FeatureSearch.FeatureSearchControl>("ggPFCSurface");
                // Parcel 11 spans 20..30 by 0..10, so it lies wholly inside this 5..35 by -5..15
                // rectangle.
                search.SelectedGeometry = new Polygon(new[] { new LinePoint(5, -5), new LinePoint(35, -5), new LinePoint(35, 15), new LinePoint(5, 15), new LinePoint(5, -5) });
                user.Click("btnSelectSurface");
                Assert.Equal(new[] { "0:20 0", "0:30 0", "0:30 10", "0:20 10" }, Vertices(document, 11));
                Assert.Empty(Vertices(document, 10));
                // The report combo was left on its first entry, Parcel list, so ParcelList is
                // previewed.
                Assert.Equal(new[] { "ParcelList", "FILTER", "(FID_SURFACE in (11))" }, LastPreview(document));
            });
            WithDialog((document, dialog, user) =>
            {
                // 10 / 5 lies on parcel 10's east edge, touching it without lying inside.
                user.Find<Autodesk.Map.IM.FeatureSearch.FeatureSearchControl>("ggPFCSurface").SelectedGeometry = new Point(10, 5);
                user.Click("btnSelectSurface");
                Assert.Equal(new[] { "100:0 0", "101:10 0", "102:10 10", "0:0 10" }, Vertices(document, 10));
                Assert.Equal("(FID_SURFACE in (10))", LastPreview(document)[2]);
            });
        }

        [Fact]
        public void MapSelectedLinesAreDefinedAgainAndAgainWithoutPilingUpRows()
        {
            WithDialog((document, dialog, user) =>
            {
                document.Map.Connected = true;
                // Class 1 is PARCEL: parcel 10 goes into the map selection while the dialog is set
                // to Boundaries. Boundary 20 lies along that parcel's south edge, and boundary 21
                // lies far off.
                document.Map.Selection.AddRange(document.Connection.FeatureClasses[1L].GetFeatures(new Autodesk.Map.IM.Data.DAL.Queries.QField("FID") == 10));
                user.Choose("cmbLines", "Boundaries");
                user.Click("btnSelectSurface");
                Assert.Equal(new[] { "100:0 0", "101:10 0" }, Vertices(document, 20));
                Assert.Equal("(FID_SURFACE in (20))", LastPreview(document)[2]);

                // A second run defines boundary 20 again and still finds two rows, so earlier rows
                // for it are replaced, not added.
                document.Application.Services.GetService<ICommandRegistry>().Execute(DocumentPlugIn.CommandName);
                var again = new SearchUser(System.Windows.Forms.Application.OpenForms.OfType<SurfaceSelection>().Single());
                again.Choose("cmbLines", "Boundaries");
                again.Click("btnSelectSurface");
                Assert.Equal(new[] { "100:0 0", "101:10 0" }, Vertices(document, 20));
                Assert.Empty(Vertices(document, 21));
            });
        }

        [Fact]
        public void AClassThatCannotBeDefinedIsRefusedAndTheDialogStaysOpen()
        {
            WithDialog((document, dialog, user) =>
            {
                string text = null;
                Action<Form> read = f => text = MessageText(f);
                foreach (var config in new[] { "Missing", "Markers", "No points" })
                {
                    user.Choose("cmbLines", config);
                    // look is handed each message box form, from which read copies the text.
                    user.Click("btnSelectSurface", look: read);
                    Assert.False(dialog.IsDisposed);
                    // Missing has no class 99, Markers names a point class, and No points has an
                    // empty point list.
                    Assert.Equal(config == "Missing" ? "Feature class 99 is not defined."
                        : config == "Markers" ? "Only polygon and line string feature classes can be defined."
                        : "No point feature classes are configured for No points.", text);
                }

                // The map is not connected: the user is told and may try again.
                user.Choose("cmbLines", "Parcels");
                // Job Base is selected and nothing is drawn, so no perimeter or geometry decides
                // the selection here.
                user.Click("btnSelectSurface");
                Assert.False(dialog.IsDisposed);
                Assert.Empty(document.ReportEngine.Previews);
            });
        }

        [Fact]
        public void NothingFoundClosesTheDialogWithAMessageInsteadOfAReport()
        {
            WithDialog((document, dialog, user) =>
            {
                // 500 / 500 lies outside every parcel.
                user.Find<Autodesk.Map.IM.FeatureSearch.FeatureSearchControl>("ggPFCSurface").SelectedGeometry = new Point(500, 500);
                user.Click("btnSelectSurface");
                Assert.True(dialog.IsDisposed);
                // A single message, as listed, takes the place of the preview.
                Assert.Equal(new[] { "Polygon/Line Definition" }, user.Messages);
                Assert.Empty(document.ReportEngine.Previews);
            });
        }

        [Fact]
        public void AClosedConnectionEndsTheDialogAtOnce()
        {
            WithDialog((document, dialog, user) =>
            {
                document.Connection.Close();
                user.Click("btnSelectSurface");
                Assert.True(dialog.IsDisposed);
                Assert.Empty(user.Messages);
                Assert.Empty(document.ReportEngine.Previews);
            });
        }

        [Fact]
        public void HelpNamesTheDialogsTopicAndClosingTheWorkspaceClosesTheDialog()
        {
            WithDialog((document, dialog, user) =>
            {
                string text = null;
                user.Click("btnHelp", look: f => text = MessageText(f));
                Assert.Equal("Help topic: SurfaceSelection", text);
                Assert.False(dialog.IsDisposed);

                // Disposing the application here closes the dialog, and WithDialog's cleanup then
                // skips Close because the dialog is already disposed.
                document.Application.Dispose();
                Assert.True(dialog.IsDisposed);
            });
        }

        /// <summary>The text of a message box form.</summary>
        private static string MessageText(Form messageBox)
        {
            // Reads the non-public instance field msgbox_text of the message box's own type;
            // GetField returns null if that type lacks such a field.
            var field = messageBox.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return (string)field.GetValue(messageBox);
        }
    }
}
