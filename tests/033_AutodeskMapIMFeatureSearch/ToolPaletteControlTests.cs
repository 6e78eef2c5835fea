/*
 * These tests cover the search palette control of one document, driven through a SearchUser that
 * picks entries, types text and clicks buttons on a shown form. Each test starts a framework
 * application with one document and attaches a ToolPaletteControl to the active document. A search
 * chooses an entry, fills in two inputs and clicks search with a ready answer for any question
 * dialog. The tests then read the resulting map view box, the host view variables, the messages
 * the user saw and the commands the host ran. The "Framework start" collection keeps these tests
 * from running in parallel with the other tests in that collection.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.Map.IM.FeatureSearch;
using Autodesk.Map.IM.Graphic;
using CadHost;
using Xunit;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Document = Autodesk.Map.IM.Forms.Document;
using FrameworkApplication = Autodesk.Map.IM.Forms.Application;

namespace Tests.FeatureSearch
{
    /// <summary>The palette of one document: its search control's hits move the document's map.</summary>
    [Collection("Framework start")]
    public class ToolPaletteControlTests
    {
        /// <summary>
        /// The palette control is bound to the application's active document. The form is disposed
        /// first, by the using block, and the application is disposed in the finally block even
        /// when the test fails.
        /// </summary>
        private static void WithPalette(Action<SearchUser, Document> test)
        {
            FrameworkApplication application = SearchDatabase.Start(1);
            try
            {
                Document document = application.Documents.Active;
                using (var form = new Form())
                {
                    var palette = new ToolPaletteControl { Document = document };
                    form.Controls.Add(palette);
                    form.Show();
                    test(new SearchUser(palette), document);
                }
            }
            finally
            {
                application.Dispose();
            }
        }

        /// <summary>
        /// The answer is the reply SearchUser gives to a dialog raised by the click. It defaults to
        /// OK.
        /// </summary>
        private static void Search(SearchUser user, string entry, string first, string second, DialogResult answer = DialogResult.OK)
        {
            user.Choose("cbxSearch", entry);
            user.Type("tbx2_InputOne", first);
            user.Type("tbx2_InputTwo", second);
            user.Click("btn2_Search", answer);
        }

        [Fact]
        public void APlugInSearchRunsTheNamedClassFromTheProgramFolderAndTheMapZoomsToIt()
        {
            WithPalette((user, document) =>
            {
                Search(user, "Coordinates", "5", "6");
                // The search hit is the single point (5, 6), so both corners of the expected box
                // are that point.
                Assert.Equal(new[] { 5.0, 6, 5, 6 }, Shapes.Box(document.Map.View));
            });
        }

        [Fact]
        public void APlugInWithoutItsAssemblyClassOrInterfaceFindsNothing()
        {
            WithPalette((user, document) =>
            {
                // Each of these three broken entries gives exactly one "Warning" message. Because
                // the map view stays null afterwards, none of them moved the map.
                foreach (string entry in new[] { "No assembly", "No class", "Not a plug-in" })
                    Search(user, entry, "5", "6");
                Assert.Equal(new[] { "Warning", "Warning", "Warning" }, user.Messages);
                Assert.Null(document.Map.View);
            });
        }

        [Fact]
        public void TheMapZoomsToTheHitAndOutsideTheDrawnExtentTheUserMayGenerateGraphics()
        {
            WithPalette((user, document) =>
            {
                // The test reads the host's view variables below, so it makes sure an active
                // drawing document exists first.
                if (CoreApplication.DocumentManager.MdiActiveDocument == null)
                    CoreApplication.DocumentManager.Add(null);
                // The drawn extent spans 0 to 50 on both axes. The first hit lies inside it and
                // the second lies outside it.
                document.Map.DrawingExtrems = new BoundingCube(0, 0, 50, 50);

                Search(user, "Parcel", "Main", "2");
                // The host view centres on the box (0, 0)–(4, 2): centre ((0 + 4) / 2, (0 + 2) /
                // 2) = (2, 1), and VIEWSIZE is the box height, 2.
                Assert.Equal(new[] { 0.0, 0, 4, 2 }, Shapes.Box(document.Map.View));
                // The host's view moves there too.
                Assert.Equal(new Autodesk.AutoCAD.Geometry.Point3d(2, 1, 0), CoreApplication.GetSystemVariable("VIEWCTR"));
                Assert.Equal(2.0, CoreApplication.GetSystemVariable("VIEWSIZE"));
                // A hit inside the drawn extent shows the user no message.
                Assert.Empty(user.Messages);

                // The hit at (100, 200) lies outside the 0–50 extent. The map zooms to it even
                // when the user answers No.
                Search(user, "Parcel", "Hill", "", DialogResult.No);
                Assert.Equal(new[] { 100.0, 200, 100, 200 }, Shapes.Box(document.Map.View));
                Search(user, "Parcel", "Hill", "", DialogResult.Yes);
                // The No search and the Yes search each showed one message.
                Assert.Equal(2, user.Messages.Count);

                var output = new StringWriter();
                Host.Out = output;
                Host.Run(new StringReader(string.Empty));
                // Running the host on empty input shows its output. The command appears exactly
                // once, so only the Yes answer led to it.
                Assert.Single(Regex.Matches(output.ToString(), "Command: TBGENERATEGRAPHIC _c"));
            });
        }
    }
}
