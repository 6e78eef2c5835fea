/*
 * Drives a feature search control through a SearchUser and checks what the control does: the
 * geometry it selects, the texts it fills in, the dialogs it raises and the history it writes onto
 * a viewport. Each test runs against a fresh document database from SearchDatabase. Each test runs
 * inside WithControl, which starts the framework with one document, builds the control on that
 * document's connection and disposes the application afterwards. The entries, keys and boxes
 * asserted here all come from the schema script in SearchDatabase, so a change to that script
 * changes these expectations.
 */
using System;
using System.Windows.Forms;
using Autodesk.Map.IM.Data.Doc;
using Autodesk.Map.IM.FeatureSearch;
using Autodesk.Map.IM.Graphic;
using Xunit;
using Document = Autodesk.Map.IM.Forms.Document;
using FrameworkApplication = Autodesk.Map.IM.Forms.Application;

namespace Tests.FeatureSearch
{
    /// <summary>The search control as 027's geographical selection embeds it: the document's connection is set, the user searches.</summary>
    [Collection("Framework start")]
    public class FeatureSearchControlTests
    {
        /// <summary>
        /// Runs one test against a control wired to the active document's connection. The
        /// application is disposed in finally even when an assertion fails. This lets the next test
        /// in the "Framework start" collection, which xUnit runs one test at a time, start the
        /// framework again.
        /// </summary>
        private static void WithControl(Action<FeatureSearchControl, SearchUser, Document> test)
        {
            FrameworkApplication application = SearchDatabase.Start(1);
            try
            {
                Document document = application.Documents.Active;
                using (var form = new Form())
                {
                    var control = new FeatureSearchControl { Connection = document.Connection, WorkingDirectory = application.BinDirectory };
                    form.Controls.Add(control);
                    form.Show();
                    test(control, new SearchUser(control), document);
                }
            }
            finally
            {
                application.Dispose();
            }
        }

        [Fact]
        public void AFlatSearchTakesASingleHitAndLetsTheUserChooseAmongSeveral()
        {
            WithControl((control, user, document) =>
            {
                int changes = 0;
                control.GeometryCanged += (s, e) => changes++;
                // The list is "<Choose>" followed by the entries in ID order 1 to 11. So "Address
                // typed", with ID 11, comes last although the script inserts it before "Broken".
                Assert.Equal(new[] { "<Choose>", "Parcel", "Address", "Coordinates", "Address by name", "No table", "Wrong key", "Broken", "No assembly", "No class", "Not a plug-in", "Address typed" },
                    user.Items("cbxSearch"));

                user.Choose("cbxSearch", "Parcel");
                // "Ma*" with number 1 matches only parcel 1, a point at (10 20), so no result list
                // opens. The point's box is 10,20,10,20, the first input is filled with the found
                // street "Main", and GeometryCanged fires once.
                user.Type("tbx2_InputOne", "Ma*");
                user.Type("tbx2_InputTwo", "1");
                user.Click("btn2_Search");
                Assert.IsType<Point>(control.SelectedGeometry);
                Assert.Equal(new[] { 10.0, 20, 10, 20 }, Shapes.Box(control.SelectedGeometry));
                Assert.Equal("Main", user.Find<TextBox>("tbx2_InputOne").Text);
                Assert.Equal(1, changes);

                // With the number empty, "Ma*" matches parcels 1 and 2 of Main, so a result list
                // opens. look reads its count label before row 1 is chosen; that row is parcel 2,
                // the polygon with box 0,0,4,2.
                string count = null;
                user.Type("tbx2_InputTwo", "");
                user.Click("btn2_Search", row: 1, look: f => count = f.Controls.Find("lblCount", true)[0].Text);
                Assert.Equal("2 items found", count);
                Assert.Equal(new[] { 0.0, 0, 4, 2 }, Shapes.Box(control.SelectedGeometry));
                Assert.Equal("2", user.Find<TextBox>("tbx2_InputTwo").Text);

                // A search with no hit raises a message box captioned "Warning" and leaves the
                // earlier selection in place.
                user.Type("tbx2_InputOne", "Nowhere");
                user.Click("btn2_Search");
                Assert.Equal(new[] { "Warning" }, user.Messages);
                Assert.Equal(new[] { 0.0, 0, 4, 2 }, Shapes.Box(control.SelectedGeometry));
            });
        }

        [Fact]
        public void ASequentialSearchNarrowsStepByStepAndTheMapFollowsEachChoice()
        {
            WithControl((control, user, document) =>
            {
                // Street choices come from STATEMENT1, ordered by name. Choosing Main (ID 1) fills
                // the number list from STATEMENT2 with @P1 = 1, and shows the street's line, box
                // 0,0,40,0, before any number is chosen.
                user.Choose("cbxSearch", "Address");
                Assert.Equal(new[] { "<Choose>", "Hill", "Main" }, user.Items("cbx1_ResultOne"));

                user.Choose("cbx1_ResultOne", "Main");
                Assert.Equal(new[] { "<Choose>", "1", "2" }, user.Items("cbx1_ResultTwo"));
                Assert.Equal(new[] { 0.0, 0, 40, 0 }, Shapes.Box(control.SelectedGeometry));

                // Number 2 is parcel FID 2, fetched by GEOMETRY_STATEMENT2 with @P2 = 2.
                user.Choose("cbx1_ResultTwo", "2");
                Assert.Equal(new[] { 0.0, 0, 4, 2 }, Shapes.Box(control.SelectedGeometry));
            });
        }

        [Fact]
        public void ATypedStepFindsItsValueAndOpensTheNextStep()
        {
            WithControl((control, user, document) =>
            {
                user.Choose("cbxSearch", "Address by name");
                user.Type("tbx1_ResultOne", "Ma*");
                // The typed pattern runs STATEMENT1 of entry 4. Its single hit writes the street
                // name back into the box and opens the number list for that street.
                user.Click("btn1_TextBoxSearchOne");
                Assert.Equal("Main", user.Find<TextBox>("tbx1_ResultOne").Text);
                Assert.Equal(new[] { "<Choose>", "1", "2" }, user.Items("cbx1_ResultTwo"));
                Assert.Equal(new[] { 0.0, 0, 40, 0 }, Shapes.Box(control.SelectedGeometry));

                // An empty box matches every street; the second row of the list is chosen.
                user.Type("tbx1_ResultOne", "");
                user.Click("btn1_TextBoxSearchOne", row: 1);
                Assert.Equal("Hill", user.Find<TextBox>("tbx1_ResultOne").Text);
                // Hill has only parcel 7.
                Assert.Equal(new[] { "<Choose>", "7" }, user.Items("cbx1_ResultTwo"));

                // Before a second typed step, the map shows the street found by the first.
                user.Choose("cbxSearch", "Address typed");
                // Entry 11 has a text box at both steps, so after the first search the second step
                // shows a text box rather than a list.
                user.Type("tbx1_ResultOne", "Main");
                user.Click("btn1_TextBoxSearchOne");
                Assert.True(user.Find<TextBox>("tbx1_ResultTwo").Visible);
                Assert.Equal(new[] { 0.0, 0, 40, 0 }, Shapes.Box(control.SelectedGeometry));
            });
        }

        [Fact]
        public void AMisconfiguredSearchIsReportedAndSearchesNothing()
        {
            WithControl((control, user, document) =>
            {
                // "No table" names a missing table and "Wrong key" uses a column other than the
                // primary key as key; each search answers with a warning. "Broken" fails as soon
                // as it is chosen, because a sequential entry fills its first list on selection.
                // That choice therefore runs inside Do, so the error box gets answered.
                foreach (string entry in new[] { "No table", "Wrong key" })
                {
                    user.Choose("cbxSearch", entry);
                    user.Type("tbx2_InputOne", "Main");
                    user.Click("btn2_Search");
                }
                user.Do(() => user.Choose("cbxSearch", "Broken"));
                Assert.Equal(new[] { "Warning", "Warning", "Error" }, user.Messages);
                // None of the misconfigured entries selects a geometry.
                Assert.Null(control.SelectedGeometry);
            });
        }

        [Fact]
        public void ThePositionFinderHistoryIsKeptOnTheViewportReplayedAndCleared()
        {
            WithControl((control, user, document) =>
            {
                // The control writes the finder history into the viewport it is given. After these
                // choices that is entry ID 2 and the chosen keys, street ID 1 and parcel FID 2,
                // with the unused third key empty.
                var viewport = new Viewport();
                control.SelectedViewport = viewport;
                user.Choose("cbxSearch", "Address");
                user.Choose("cbx1_ResultOne", "Main");
                user.Choose("cbx1_ResultTwo", "2");
                Assert.Equal(2, viewport.PositionFinderId);
                Assert.Equal(new[] { "1", "2", "" }, new[] { viewport.PositionFinderKey1, viewport.PositionFinderKey2, viewport.PositionFinderKey3 });

                using (var form = new Form())
                {
                    // A second control given the same viewport restores the entry and both choices
                    // from that history alone.
                    var replay = new FeatureSearchControl { Connection = document.Connection };
                    form.Controls.Add(replay);
                    form.Show();
                    replay.SelectedViewport = viewport;
                    var replayUser = new SearchUser(replay);
                    Assert.Equal("Address", replayUser.Find<ComboBox>("cbxSearch").Text);
                    Assert.Equal("Main", replayUser.Find<ComboBox>("cbx1_ResultOne").Text);
                    Assert.Equal("2", replayUser.Find<ComboBox>("cbx1_ResultTwo").Text);
                }

                // Clearing resets the viewport's id to 0 and both keys to empty strings.
                control.ClearPositionFinderHistory();
                Assert.Equal(0, viewport.PositionFinderId);
                Assert.Equal("", viewport.PositionFinderKey1);
                Assert.Equal("", viewport.PositionFinderKey2);
            });
        }
    }
}
