/*
 * Drives the advanced generate-graphic dialog through AdvancedTown and checks what each run leaves
 * behind: the display model's layer filters, the document's saved viewports, the stored map
 * settings, the messages shown and the command-line text. Each test builds a fresh AdvancedTown in
 * a using block and, where needed, changes its connection or settings first. It then calls Run
 * with an ordered list of dialog actions, optionally followed by the results that message boxes
 * return and the texts typed at input prompts, and asserts only after Run returns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data.Doc;
using Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Forms;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using Xunit;

namespace Tests.AdvancedGenerateGraphic
{
    /// <summary>
    /// xUnit runs the tests of classes in this collection one at a time rather than in parallel
    /// with each other.
    /// </summary>
    [Collection("Framework start")]
    public class GenerateTests
    {
        /// <summary>
        /// The filter expected for fields 100, 50, 40, 20, read as easting, northing, width and
        /// height of a centred box: 100 ± 20 gives x 80 to 120 and 50 ± 10 gives y 40 to 60, the
        /// same box the first test finds in the viewport bounds.
        /// </summary>
        private const string TypedArea = "GEOM ENVELOPEINTERSECTS GeomFromText('POLYGON ((80 40, 120 40, 120 60, 80 60, 80 40))')";

        /// <summary>
        /// One filter per layer of the first map, in layer order, so comparing arrays also checks
        /// how many layers were filtered.
        /// </summary>
        private static string[] Filters(AdvancedTown town) => town.Generator.DisplayModel.Maps[0].Layers.Select(l => l.Filter).ToArray();

        [Fact]
        public void GenerateDrawsTheDefaultModelFilteredByTheTypedAreaSelectsItsViewportAndZoomsToIt()
        {
            using (var town = new AdvancedTown())
            {
                // Host input is queued before Run; every test here that expects a drawn model
                // queues the same line first.
                CadHost.Host.Queue("1002\n");
                string commandLine = Tests.RibbonItems.RibbonTown.CommandLine(() =>
                {
                    town.Run(new Action<Dialog>[] { d => d.Generate("100", "50", "40", "20") });
                    // The host runs with no further input while still inside the capture, so
                    // anything it writes then is part of commandLine too.
                    CadHost.Host.Run(new System.IO.StringReader(string.Empty));
                });

                // Generating from typed fields saves exactly one private viewport whose bounds are
                // the typed box, and that viewport is both selected in the connection and stored
                // as the last selected one in the map settings.
                Viewport viewport = Assert.Single(town.Connection.Viewports.GetPrivateViewports());
                BoundingCube area = viewport.Geometry.Bounds;
                Assert.Equal(new[] { 80.0, 40, 120, 60 }, new[] { area.MinX, area.MinY, area.MaxX, area.MaxY });
                Assert.Equal(viewport.ID, town.Connection.Viewports.SelectedViewport.ID);
                Assert.Equal(viewport.ID, new MapSettings(town.Application.Settings).LastSelectedViewport);
                Assert.Equal(new[] { TypedArea, TypedArea }, Filters(town));
                AcMapMap map = ((IMapDocument)town.Generator.DocumentManager.ManagedDocuments.Single()).AssociatedMap;
                Assert.Equal(new[] { "ROAD", "PARCEL" }, map.GetLayers().Select(l => l.Name));
                // Zoom by centre 100,50 with height 20, the typed northing span.
                Assert.Contains("_ZOOM _c 100,50 20", commandLine);
            }
        }

        [Fact]
        public void WithoutAreaTheFilterIsTheWorkspaceExtentFromTheOriginAndTheDocumentKeepsNoViewport()
        {
            using (var town = new AdvancedTown())
            {
                CadHost.Host.Queue("1002\n");
                // Generate is clicked with no fields filled, so the filter box runs from 0 0 to
                // 200 100, and no viewport is saved or selected.
                town.Run(new Action<Dialog>[] { d => d.Click("btnGenerate") });

                Assert.Null(town.Connection.Viewports.SelectedViewport);
                Assert.Empty(town.Connection.Viewports.GetPrivateViewports());
                string extent = "GEOM ENVELOPEINTERSECTS GeomFromText('POLYGON ((0 0, 200 0, 200 100, 0 100, 0 0))')";
                Assert.Equal(new[] { extent, extent }, Filters(town));
            }
        }

        [Fact]
        public void InvalidCoordinatesAskFirstAndNoKeepsTheDialogOpenWithNothingDrawn()
        {
            using (var town = new AdvancedTown())
            {
                // "east" is not a number and the width is negative; the warning is answered No, so
                // the dialog stays open for the next action, Cancel.
                town.Run(new Action<Dialog>[] { d => d.Generate("east", "50", "-4", "20"), d => d.Click("btnCancel") }, new[] { DialogResult.No });

                Assert.Equal(new[] { "Warning" }, town.Messages);
                Assert.Null(town.Generator.DisplayModel);
                Assert.Empty(town.Connection.Viewports.GetPrivateViewports());
            }
        }

        [Fact]
        public void ADocumentWithoutExplorerGroupStopsTheGenerationWithAnError()
        {
            using (var town = new AdvancedTown())
            {
                // With the group list emptied and no group selected, valid fields still end in an
                // error before any display model is made.
                town.Connection.TreeExplorer.GroupViewList.Clear();
                town.Connection.TreeExplorer.GroupViewList.SelectedGroup = null;
                town.Run(new Action<Dialog>[] { d => d.Generate("100", "50", "40", "20") });

                Assert.Equal(new[] { "Error" }, town.Messages);
                Assert.Null(town.Generator.DisplayModel);
            }
        }

        [Fact]
        public void AWindowPickedInTheMapIsWidenedByTheZoomingRatioAndAPickedCentreGetsTheDefaultSize()
        {
            using (var town = new AdvancedTown())
            {
                string[] window = null, centre = null;
                town.Run(new Action<Dialog>[]
                {
                    d => { CadHost.Host.Queue("10,20\n50,60\n"); d.Click("btnChooseWindow"); window = d.Fields; },
                    d => { CadHost.Host.Queue("7,8\n"); d.Click("btnChoosePoint"); centre = d.Fields; },
                    d => d.Click("btnCancel")
                });

                // The window 10,20 to 50,60 has centre 30,40 and size 40 by 40, and the fields
                // show 80 by 80, twice that size; the picked centre 7,8 gets 100 by 100.
                Assert.Equal(new[] { "30", "40", "80", "80" }, window);
                Assert.Equal(new[] { "7", "8", "100", "100" }, centre);
                // Only one viewport remains after both picks and Cancel, the last one: centre 7,8
                // with 100 by 100 gives 7 − 50 = −43 to 57 and 8 − 50 = −42 to 58.
                BoundingCube saved = Assert.Single(town.Connection.Viewports.GetPrivateViewports()).Geometry.Bounds;
                Assert.Equal(new[] { -43.0, -42, 57, 58 }, new[] { saved.MinX, saved.MinY, saved.MaxX, saved.MaxY });
            }
        }

        [Fact]
        public void PickedCoordinatesAreRoundedToAsManyPlacesAsTheSpatialToleranceHas()
        {
            using (var town = new AdvancedTown())
            {
                // The settings allow eight decimal digits and ignore the culture, so the point is
                // the separator; the tolerance 1E-06 has six places, so 1.23456789 is rounded to
                // 1.234568.
                var settings = new MapSettings(town.Application.Settings) { ViewportDecimalDigitsCount = 8, IgnoreCultureInViewportDialog = true };
                settings.Write(town.Application.Settings, true);
                town.Connection.DefaultSpatialTolerance = 1E-06;
                string[] centre = null;
                town.Run(new Action<Dialog>[] { d => { CadHost.Host.Queue("1.23456789,2\n"); d.Click("btnChoosePoint"); centre = d.Fields; }, d => d.Click("btnCancel") });

                Assert.Equal("1.234568", centre[0]);
            }
        }

        [Fact]
        public void TheMenuCreatesRenamesPublishesAndDropsViewportsInTheDocument()
        {
            using (var town = new AdvancedTown(admin: true))
            {
                // Marks each listed viewport whose IsPrivate is false with " public"; the third
                // recorded state shows that GetPrivateViewports still returns the viewport after
                // it is published.
                Func<string> stored = () => string.Join(", ", town.Connection.Viewports.GetPrivateViewports().Select(v => v.Name + (v.IsPrivate ? "" : " public")));
                var seen = new System.Collections.Generic.List<string>();
                // The inputs North and Nord are taken in order by create and rename, and each
                // state is recorded in the step after the menu item that made it.
                town.Run(new Action<Dialog>[]
                {
                    d => d.Menu("miCreateViewport"),
                    d => { seen.Add(stored()); d.Menu("miRenameVP"); },
                    d => { seen.Add(stored()); d.Menu("miMakeViewportPublic"); seen.Add(stored() + " / " + d.Viewports[1]); },
                    d => { d.Menu("miDropVP"); seen.Add(stored()); d.Click("btnCancel"); }
                }, inputs: new[] { "North", "Nord" });

                Assert.Equal(new[] { "North", "Nord", "Nord public / Nord (public)", "" }, seen);
                // Two questions are asked over the four menu steps, and no other message.
                Assert.Equal(new[] { "Question", "Question" }, town.Messages);
            }
        }

        [Fact]
        public void KeepingAPublicViewportUnchangedPutsItsStoredCoordinatesBackInTheirBoxes()
        {
            using (var town = new AdvancedTown(admin: true))
            {
                string[] published = null, reopened = null;
                // Creating takes the input North; the coordinates are typed before publishing, and
                // the Yes and No answers are used in that order.
                town.Run(new Action<Dialog>[]
                {
                    d => d.Menu("miCreateViewport"),
                    d => { d.Type("tbxEasting", "100"); d.Type("tbxNorthing", "50"); d.Type("tbxWidth", "40"); d.Type("tbxHeight", "20"); d.Menu("miMakeViewportPublic"); },
                    d => { d.Type("tbxNorthing", "99"); published = d.Fields; d.Click("btnCancel"); }
                }, new[] { DialogResult.Yes, DialogResult.No }, new[] { "North" });
                town.Run(new Action<Dialog>[]
                {
                    d => d.Find<ComboBox>("cbxViewport").SelectedIndex = 1,
                    d => { d.Type("tbxNorthing", "99"); reopened = d.Fields; d.Click("btnCancel"); }
                }, new[] { DialogResult.No });

                // After the No, the northing typed as 99 is not kept: the boxes show the stored
                // 100, 50, 40, 20 again, and the same holds after reopening and selecting the
                // viewport at combo index 1.
                Assert.Equal(new[] { "100", "50", "40", "20" }, published);
                Assert.Equal(new[] { "100", "50", "40", "20" }, reopened);
            }
        }

        [Fact]
        public void ReopenedTheDialogListsTheSavedViewportsAndSelectsTheOneUsedLast()
        {
            using (var town = new AdvancedTown())
            {
                CadHost.Host.Queue("1002\n");
                town.Run(new Action<Dialog>[] { d => d.Generate("100", "50", "40", "20") });
                string[] fields = null;
                string[] listed = null;
                town.Run(new Action<Dialog>[] { d => { fields = d.Fields; listed = d.Viewports; d.Click("btnCancel"); } });

                // The saved viewport is listed second and marked private, and the reopened boxes
                // hold its coordinates.
                Assert.Equal(2, listed.Length);
                Assert.EndsWith("(private)", listed[1]);
                Assert.Equal(new[] { "100", "50", "40", "20" }, fields);
            }
        }

        [Fact]
        public void OnOracleTheLayersOfTheDocumentsAreFilteredOneByOneWhenChosenAndTheChoiceIsKept()
        {
            using (var town = new AdvancedTown(oracle: true))
            {
                CadHost.Host.Queue("1002\n");
                string[] operations = null;
                town.Run(new Action<Dialog>[]
                {
                    d => d.Click("btnAdvancedSettings"),
                    d =>
                    {
                        Form settings = d.Settings;
                        Assert.IsType<AdvancedSettingsForm>(settings);
                        // The flow panel's controls are the spatial operations offered, and
                        // EnvelopeIntersects is the only one.
                        operations = ((FlowLayoutPanel)settings.Controls.Find("flowLayoutPanel", true).Single()).Controls.Cast<Control>().Select(c => c.Text).ToArray();
                        ((RadioButton)settings.Controls.Find("rbnDefaultSpatialMask", true).Single()).Checked = true;
                        ((Button)settings.Controls.Find("btnSave", true).Single()).PerformClick();
                    },
                    d => d.Generate("100", "50", "40", "20")
                });

                Assert.Equal(new[] { "EnvelopeIntersects" }, operations);
                // With the default spatial mask chosen and saved, every layer gets the typed-area
                // filter, and the settings keep UseGlobalSpatialMask false with the operation
                // stored as SpatialOperations_EnvelopeIntersects.
                Assert.Equal(new[] { TypedArea, TypedArea }, Filters(town));
                var kept = new MapSettings(town.Application.Settings);
                Assert.False(kept.UseGlobalSpatialMask);
                Assert.Equal("SpatialOperations_EnvelopeIntersects", kept.SpatialOperations);
            }
        }

        [Fact]
        public void OnOtherDatabasesOneFilterCoversTheWholeModel()
        {
            using (var town = new AdvancedTown())
            {
                Form settings = null;
                // Without oracle the button opens AdvancedSettingsGlobalForm, and saving it
                // unchanged stores UseGlobalSpatialMask true.
                town.Run(new Action<Dialog>[] { d => d.Click("btnAdvancedSettings"), d => { settings = d.Settings; ((Button)settings.Controls.Find("btnSave", true).Single()).PerformClick(); }, d => d.Click("btnCancel") });

                Assert.IsType<AdvancedSettingsGlobalForm>(settings);
                Assert.True(new MapSettings(town.Application.Settings).UseGlobalSpatialMask);
            }
        }
    }
}
