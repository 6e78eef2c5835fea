/*
 * Tests the plot fly-in on a PlotFixture that starts the framework with the plot application
 * assembly, with or without the plot data model. FlyIn gets the fly-in of the fixture's document,
 * Control finds one named child control, and Registered asks the application's command registry
 * whether a command exists for the document. Answering runs an action while a timer answers and
 * counts modal dialogs. RunHost routes TBPLOTNEW and TBPLOT typed in the host to the fly-in and
 * captures the output. The tests cover start-up, plotting, template export and import, plot
 * creation and editing, button captions and workspace close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Plot.Application;
using Autodesk.Map.IM.Plot.Components;
using Autodesk.Map.IM.Plot.Components.Runtime;
using Autodesk.Map.IM.Plot.Data;
using Autodesk.Map.IM.Plot.Forms;
using Tests.Plot;
using Xunit;

namespace Tests.PlotApplication
{
    /// <summary>
    /// xUnit runs tests of one collection one after another, so these tests do not overlap other
    /// framework starts.
    /// </summary>
    [Collection("Framework start")]
    public class PlotFlyInTests
    {
        /// <summary>
        /// The fly-in registers these six commands when available; they must be missing when it is
        /// inert and after the workspace closes.
        /// </summary>
        private static readonly string[] PlotCommands = { "TBPLOT", "TBBATCHPLOT", "TBPLOTNEW", "TBPLOTTEMPLATENEW", "TBPLOTIMPORT", "TBPLOTEXPORT" };

        private static PlotFixture Start() => new PlotFixture(true, typeof(PlotFlyIn).Assembly);

        private static PlotFlyIn FlyIn(PlotFixture fixture) => PlotFlyIn.GetCurrent(fixture.Document);

        /// <summary>
        /// Find searches all nested controls; Single throws unless exactly one control has the
        /// name, and the cast gives null for another type.
        /// </summary>
        private static T Control<T>(PlotFlyIn flyIn, string name) where T : class => flyIn.Controls.Find(name, true).Single() as T;

        private static bool Registered(PlotFixture fixture, string command)
        {
            ICommandExecutable executable;
            // Only the success flag is used; the executable that was made is discarded.
            return fixture.Application.Services.GetService<ICommandRegistry>().CreateCommandExecutable(command, fixture.Document.Name, out executable);
        }

        /// <summary>Runs the action; each modal dialog (message box) it opens is answered with OK and its caption counted.</summary>
        private static int Answering(Action action)
        {
            int shown = 0;
            // A Windows Forms timer ticks through the message loop, which a modal dialog keeps
            // pumping, so the handler runs while the action is blocked in ShowDialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Setting DialogResult on the open modal form closes it and returns OK to the code
                // that showed it.
                Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                // Ticks with no modal dialog open are not counted.
                if (dialog == null) return;
                shown++;
                dialog.DialogResult = DialogResult.OK;
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopped in finally, so a throwing action leaves no timer closing the dialogs of
                // later tests.
                timer.Stop();
                timer.Dispose();
            }
            return shown;
        }

        /// <summary>Runs the host on the input lines, TBPLOTNEW and TBPLOT forwarded to the fly-in as from the command line; gives the host's output.</summary>
        private static string RunHost(PlotFlyIn flyIn, string input)
        {
            // Reading Handle creates the fly-in's window before the host commands call it.
            IntPtr handle = flyIn.Handle;
            // Passes true as the host's command line would; the commands are removed again in
            // finally so later tests can add them.
            CadHost.Host.AddCommand("PLOTTEST", "TBPLOTNEW", null, () => flyIn.ExecutePlotNew(true));
            CadHost.Host.AddCommand("PLOTTEST", "TBPLOT", null, () => flyIn.ExecutePlot(true));
            var output = new StringWriter();
            // Host output is swapped for a StringWriter and restored even if Run throws.
            TextWriter hostOutput = CadHost.Host.Out;
            CadHost.Host.Out = output;
            try
            {
                CadHost.Host.Run(new StringReader(input));
            }
            finally
            {
                CadHost.Host.Out = hostOutput;
                CadHost.Host.RemoveCommand("TBPLOTNEW");
                CadHost.Host.RemoveCommand("TBPLOT");
            }
            return output.ToString();
        }

        [Fact]
        public void FlyInStartsWithTheDocumentRegistersItsCommandsAndControlsAndRepairsAMissingLibraryRoot()
        {
            using (PlotFixture fixture = Start())
            {
                PlotFlyIn flyIn = FlyIn(fixture);
                Assert.Same(flyIn, Assert.Single(fixture.Document.Desktop.SwitchFlyIns.FlyIns));
                Assert.True(flyIn.IsAvailable);
                Assert.Equal("Plot", flyIn.Text);
                Assert.All(PlotCommands, c => Assert.True(Registered(fixture, c)));
                Assert.Same(typeof(PltSettingsControl), FrmControlRegistry.Instance.GetImplementation(typeof(FrmPlotSettingControl)));
                // The library had no root: it was made with a template group.
                Assert.Contains(fixture.PlotConnection.Library.Root.Items, i => i is PlotGroup && ((PlotGroup)i).IsTemplateGroup && i.Name == "Templates" && i != fixture.Templates);
                Assert.Same(fixture.PlotConnection, flyIn.PltPlotLibrary.Connection);
            }
        }

        [Fact]
        public void FlyInStaysInertWithoutThePlotDataModelAndTellsWhyWhenTheWorkspaceOpens()
        {
            PlotFixture fixture = null;
            int messages = Answering(() => fixture = new PlotFixture(false, typeof(PlotFlyIn).Assembly));
            using (fixture)
            {
                Assert.Equal(1, messages);
                Assert.False(FlyIn(fixture).IsAvailable);
                Assert.All(PlotCommands, c => Assert.False(Registered(fixture, c)));
            }
        }

        [Fact]
        public void PlotCommandPlotsTheSelectedPlotAndWaitsForARunningHostCommandToEnd()
        {
            using (PlotFixture fixture = Start())
            {
                PlotFlyIn flyIn = FlyIn(fixture);
                IntPtr handle = flyIn.Handle;
                flyIn.PltPlotLibrary.Select(fixture.NewPlot("Sheet 1"));
                string sheet = Path.Combine(fixture.Folder, "Sheet.pdf");
                ICommandRegistry registry = fixture.Application.Services.GetService<ICommandRegistry>();

                // As the host forwards TBPLOT (args {true}) while its own command runs: the plot waits for the command's end.
                bool plottedDuringCommand = true;
                // This host command runs TBPLOT through the registry while it is itself still
                // running, and checks for the sheet before it returns.
                CadHost.Host.AddCommand("PLOTTEST", "TBPLOT", null, () =>
                {
                    registry.Execute("TBPLOT", false, true);
                    plottedDuringCommand = File.Exists(sheet);
                });
                var output = new StringWriter();
                TextWriter hostOutput = CadHost.Host.Out;
                CadHost.Host.Out = output;
                try
                {
                    CadHost.Host.Run(new StringReader("TBPLOT\n"));
                }
                finally
                {
                    CadHost.Host.Out = hostOutput;
                    CadHost.Host.RemoveCommand("TBPLOT");
                }

                // No sheet existed inside the host command; the next assert finds it afterwards,
                // so the plot ran only once that command had ended.
                Assert.False(plottedDuringCommand);
                Assert.Contains("Device: " + PlotFixture.PdfPlotter, File.ReadAllText(sheet));
                // No plot operation is left open on the stack.
                Assert.Equal(0, PltOperationStack.Instance.RunningOperationsCount);
            }
        }

        [Fact]
        public void ExportedTemplatesAreImportedIntoTheSelectedTemplateGroup()
        {
            using (PlotFixture fixture = Start())
            {
                PlotFlyIn flyIn = FlyIn(fixture);
                string file = Path.Combine(fixture.Folder, "Templates.xml");
                TextReader input = Console.In;
                try
                {
                    // Four copies of the path, one for each console prompt: the export and the
                    // three imports.
                    Console.SetIn(new StringReader(string.Concat(Enumerable.Repeat(file + "\n", 4))));
                    flyIn.PltPlotLibrary.Select(fixture.Template);
                    flyIn.ExecutePlotExport();
                    // A new template group is selected, so the import adds its templates there.
                    var imported = (PlotGroup)fixture.PlotConnection.Library.Root.CreateTemplateGroup("Imported");
                    flyIn.PltPlotLibrary.Select(imported);
                    flyIn.ExecutePlotImport();

                    PlotTemplate template = Assert.Single(imported.Items.OfType<PlotTemplate>());
                    Assert.Equal("A4 1:500", template.Name);
                    Assert.Equal(PlotFixture.A4, template.PlotInfo.PaperName);
                    Assert.Equal(500, template.PlotScale.NormalizedDenominator);
                    Assert.Equal(fixture.Template.PaperCover, template.PaperCover);
                    Assert.True(template.PlotInfo.PlotToFileActive);
                    Assert.Equal(fixture.Template.PlotInfo.PlotToFileName, template.PlotInfo.PlotToFileName);

                    // A file written without the flags: they read as false.
                    File.WriteAllText(file, "<PlotTemplates><PlotTemplate Name='Old' Plotter='" + PlotFixture.PdfPlotter + "' Paper='" + PlotFixture.A4 + "' Scale='1000' Rotation='0' /></PlotTemplates>");
                    // Reads the "Old" template with Scale='1000' and no plot-to-file flags.
                    flyIn.ExecutePlotImport();
                    template = Assert.Single(imported.Items.OfType<PlotTemplate>(), t => t.Name == "Old");
                    Assert.Equal(1000, template.PlotScale.NormalizedDenominator);
                    Assert.False(template.PlotInfo.PlotToFileActive);
                    // The second template has no rotation: the file is not read, and neither template is made.
                    File.WriteAllText(file, "<PlotTemplates><PlotTemplate Name='New' Rotation='0' /><PlotTemplate Name='Newer' /></PlotTemplates>");
                    // The exception reaches the caller, and the group's items still hold only the
                    // two templates imported before.
                    Assert.Throws<ArgumentNullException>(() => flyIn.ExecutePlotImport());
                    Assert.Equal(new[] { "A4 1:500", "Old" }, imported.Items.Select(i => i.Name));
                }
                finally
                {
                    Console.SetIn(input);
                }
            }
        }

        [Fact]
        public void PlotOntoAnExistingFileWithoutOverwriteShowsThePlotApisMessage()
        {
            using (PlotFixture fixture = Start())
            {
                PlotFlyIn flyIn = FlyIn(fixture);
                PlotInstance plot = fixture.NewPlot("Sheet 4");
                ((PlotOutputInfo)plot.PlotInfo).PlotToFileOverwrite = false;
                flyIn.PltPlotLibrary.Select(plot);

                // The first plot writes the file; the second finds it with overwrite off and shows
                // one message.
                Assert.Equal(0, Answering(() => flyIn.ExecutePlot()));
                Assert.Equal(1, Answering(() => flyIn.ExecutePlot()));
                Assert.Equal(0, PltOperationStack.Instance.RunningOperationsCount);
            }
        }

        [Fact]
        public void NewPlotOfATemplateOnAPaperInPixelsShowsThePlotApisMessageAndMakesNoPlot()
        {
            using (PlotFixture fixture = Start())
            {
                PlotFlyIn flyIn = FlyIn(fixture);
                PlotTemplate web = fixture.Templates.CreateTemplate("Web");
                web.PlotScale = new Scale(1, 500);
                // A paper measured in pixels; making a plot from this template shows one message
                // and adds no plot to the root.
                web.PlotInfo = new PlotOutputInfo { PlotterName = "PublishToWeb PNG.pc3", PaperName = "VGA_(640.00_x_480.00_Pixels)" };
                flyIn.PltPlotLibrary.Select(web);

                Assert.Equal(1, Answering(() => flyIn.ExecutePlotNew()));
                Assert.DoesNotContain(fixture.PlotConnection.Library.Root.Items, i => i is IPlot);
            }
        }

        [Fact]
        public void NewPlotIsPlacedAtTheGivenPointWithItsTemplatesPaperAndScaleAndPlots()
        {
            using (PlotFixture fixture = Start())
            {
                PlotFlyIn flyIn = FlyIn(fixture);
                // With no cover on the template, the new plot's place comes from the point typed
                // at the prompt.
                fixture.Template.PaperCover = null;
                ((PlotOutputInfo)fixture.Template.PlotInfo).IsLandscape = true;
                flyIn.PltPlotLibrary.Select(fixture.Template);

                // "300,400" answers TBPLOTNEW's point prompt, then TBPLOT plots the new plot.
                RunHost(flyIn, "TBPLOTNEW\n300,400\nTBPLOT\n");

                // A4 across at 1:500: 148.5 x 105 m from the point.
                IPlot plot = Assert.Single(flyIn.PltPlotLibrary.GetSelectedLibraryItems<IPlot>());
                // Landscape A4 is 297 x 210 mm; at 1:500 that is 148.5 x 105 m, so its centre is
                // at (300 + 74.25, 400 + 52.5) = (374.25, 452.5), as the viewport text below
                // shows.
                Assert.Equal(GeomUtils.BuildPolygon(new Point(300, 400), 148.5, 105), plot.PaperCover);
                // The sheet's viewport shows the cover's centre, its height the paper's at the scale.
                Assert.Contains("Viewport: 297 x 210 at 148.5,105 showing 374.25,452.5 height 105", File.ReadAllText(Path.Combine(fixture.Folder, "Sheet.pdf")));
            }
        }

        [Fact]
        public void NewPlotGivenNoPointKeepsTheTemplatesPlaceAndUnplacedIsNotPlotted()
        {
            using (PlotFixture fixture = Start())
            {
                PlotFlyIn flyIn = FlyIn(fixture);
                flyIn.PltPlotLibrary.Select(fixture.Template);
                // An empty answer to the point prompt keeps the template's own cover.
                RunHost(flyIn, "TBPLOTNEW\n\n");
                Assert.Equal(fixture.Template.PaperCover, Assert.Single(flyIn.PltPlotLibrary.GetSelectedLibraryItems<IPlot>()).PaperCover);

                fixture.Template.PaperCover = null;
                flyIn.PltPlotLibrary.Select(fixture.Template);
                // With no cover and no point, the plot stays unplaced, and TBPLOT shows one
                // message and writes no sheet.
                Assert.Equal(1, Answering(() => RunHost(flyIn, "TBPLOTNEW\n\nTBPLOT\n")));

                Assert.False(File.Exists(Path.Combine(fixture.Folder, "Sheet.pdf")));
            }
        }

        [Fact]
        public void EditorKeepsThePlotsOutputSettingsAndSizesItsCoverAgain()
        {
            using (PlotFixture fixture = Start())
            {
                PlotFlyIn flyIn = FlyIn(fixture);
                PlotInstance plot = fixture.NewPlot("Sheet 3");
                flyIn.PltPlotLibrary.Select(plot);
                ((ToolStripMenuItem)Control<Button>(flyIn, "sbtnPreview").ContextMenuStrip.Items["miEdit"]).PerformClick();
                var paper = Control<ComboBox>(flyIn, "paper");
                Assert.Equal(PlotFixture.A4, paper.SelectedItem);

                paper.SelectedItem = "ISO_full_bleed_A3_(297.00_x_420.00_MM)";
                Control<TextBox>(flyIn, "scale").Text = "1000";
                Control<TextBox>(flyIn, "fileName").Text = Path.Combine(fixture.Folder, "A3");
                // Closing the editor applies the paper, scale and file name and sizes the cover
                // again: A3 upright at 1:1000 is 297 x 420 mm times 1000, so 297 x 420 m.
                flyIn.PlotEditor.OnClose();

                Assert.Equal("ISO_full_bleed_A3_(297.00_x_420.00_MM)", plot.PlotInfo.PaperName);
                Assert.Equal(Path.Combine(fixture.Folder, "A3"), plot.PlotInfo.PlotToFileName);
                Assert.False(plot.InUse);
                // A3 upright at 1:1000 from the cover's first corner: 297 x 420 m.
                Assert.Equal(GeomUtils.BuildPolygon(new Point(1000, 2000), 297, 420), plot.PaperCover);
                // The library is shown again after the editor closes, in contrast to the hidden
                // library while editing.
                Assert.True(flyIn.PltPlotLibrary.IsVisible);
            }
        }

        [Fact]
        public void ButtonCaptionsFollowTheSelectionAndTheirClicksRunTheCommands()
        {
            using (PlotFixture fixture = Start())
            {
                PlotFlyIn flyIn = FlyIn(fixture);
                var plotNew = Control<Button>(flyIn, "sbtnPlotNew");
                PlotInstance plot = fixture.NewPlot("Sheet 2");

                // The caption follows the selection: one plot gives "Plot", a plot with a template
                // gives "Batch Plot", a template alone gives "Plot New".
                flyIn.PltPlotLibrary.Select(plot);
                Assert.Equal("Plot", plotNew.Text);
                flyIn.PltPlotLibrary.Select(plot, fixture.Template);
                Assert.Equal("Batch Plot", plotNew.Text);
                flyIn.PltPlotLibrary.Select(fixture.Template);
                Assert.Equal("Plot New", plotNew.Text);

                // With the template selected, the click makes a plot named after the template plus
                // " 1" and selects it, so the caption turns back to "Plot".
                plotNew.PerformClick();
                IPlot made = Assert.Single(flyIn.PltPlotLibrary.GetSelectedLibraryItems<IPlot>());
                Assert.Equal("A4 1:500 1", made.Name);
                Assert.Equal("Plot", plotNew.Text);

                var preview = Control<Button>(flyIn, "sbtnPreview");
                ((ToolStripMenuItem)preview.ContextMenuStrip.Items["miEdit"]).PerformClick();
                // Editing marks the plot in use, shows the editor and hides the library.
                Assert.True(made.InUse);
                Assert.True(flyIn.PlotEditor.IsVisible);
                Assert.False(flyIn.PltPlotLibrary.IsVisible);
            }
        }

        [Fact]
        public void WorkspaceCloseIsRefusedWhilePlotsRunAndThenDeletesTheQuickPlotsAndTheCommands()
        {
            using (PlotFixture fixture = Start())
            {
                // A temporary quick plot, then an operation left open until the using block ends.
                PltQuickPlotHandler.CreateTemporaryPlot(fixture.Template);
                using (PltOperationStack.Instance.Begin("plotting"))
                {
                    bool closed = true;
                    // Closing while an operation runs shows one message and is refused.
                    Assert.Equal(1, Answering(() => closed = fixture.Application.CloseWorkspace()));
                    Assert.False(closed);
                }

                // With the operation disposed, closing succeeds, deletes the temporary plots and
                // unregisters the commands.
                Assert.True(fixture.Application.CloseWorkspace());

                Assert.Empty(fixture.PlotConnection.Library.GetTemporaryInstances());
                Assert.All(PlotCommands, c => Assert.False(Registered(fixture, c)));
            }
        }
    }
}
