/*
 * Runs the editor program's non-public static Main through reflection on a separate STA thread.
 * Before each run, StartSettings gives Main a database setting and a plug-in list. An Idle handler
 * waits for the main window, lets the test inspect it and trigger commands, and then closes it so
 * Main can return. The results are read off the window or off the plug-in's static fields after
 * the thread joins. A third test calls the private AddPathEnvVarProc directly and restores the
 * Path variable afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Forms.Init;
using Autodesk.Map.IM.Services;
using Tests.CrystalReport;
using Xunit;
using MainWindow = Autodesk.Map.IM.Forms.Init.Application;

namespace Tests.IndustryModelDataEditor
{
    [Collection("Framework start")]
    public class ProgramTests
    {
        /// <summary>
        /// The type is found by name through reflection, because both members the tests call, Main
        /// and AddPathEnvVarProc, are non-public.
        /// </summary>
        private static readonly Type Program = Assembly.Load("Autodesk.IndustryModelDataEditor").GetType("Autodesk.IndustryModelDataEditor.Program");

        [Fact]
        public void MainOpensTheSettingsWorkspaceWithThePlugInsMenusButtonsAndCommands()
        {
            string file = Workspace.CreateDatabase("PARCEL");
            StartSettings.DatabaseFile = file;
            StartSettings.PlugIns = "Autodesk.Map.IM.UndoRecordingPlugIn.dll;Tests.dll";
            // Clicks is static and shared across runs, so it is reset here; the menu click and the
            // toolbar click each add one, which gives the 2 asserted below.
            EchoPlugIn.Clicks = 0;
            string[] tree = null, menu = null, buttons = null;
            RunMain(window =>
            {
                var treeView = window.Controls.OfType<TreeView>().Single();
                tree = new[] { treeView.Nodes[0].Text }.Concat(treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text)).ToArray();
                var file0 = (ToolStripMenuItem)window.MainMenuStrip.Items[0];
                menu = file0.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
                file0.DropDownItems[0].PerformClick();
                // MenuStrip and StatusStrip both derive from ToolStrip, so they are excluded to
                // single out the toolbar.
                var toolStrip = window.Controls.OfType<ToolStrip>().Single(t => !(t is MenuStrip) && !(t is StatusStrip));
                buttons = toolStrip.Items.OfType<ToolStripButton>().Select(b => b.Text).ToArray();
                toolStrip.Items.OfType<ToolStripButton>().First().PerformClick();
                ServiceRegistry.Active.GetService<ICommandRegistry>().Execute("ECHO", false, "x");
            });

            // The root node shows the file name followed by the provider in parentheses, and its
            // only child is the table the database was created with.
            Assert.Equal(new[] { System.IO.Path.GetFileNameWithoutExtension(file) + " (SQLite)", "PARCEL" }, tree);
            Assert.Equal(new[] { "Echo", "E&xit" }, menu);
            Assert.Equal(new[] { "Echo" }, buttons);
            Assert.Equal(2, EchoPlugIn.Clicks);
            Assert.Equal(new object[] { "x" }, EchoPlugIn.LastArgs);
            // Once Main has returned, no framework application is left active.
            Assert.Null(Autodesk.Map.IM.Forms.Application.Active);
        }

        [Fact]
        public void AnOracleSettingOpensTheSchemaWhoseSpatialExportCommandRunsTheChosenReport()
        {
            OracleWorkspace.CreateSchema(@"CREATE TABLE TB_PERIMETER (ID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE TB_RPT_REPORT (ID INTEGER PRIMARY KEY, NAME TEXT, CAPTION TEXT, CATEGORY TEXT, MODULNAME TEXT);
INSERT INTO TB_RPT_REPORT VALUES (1, 'LOTS', 'Lots', NULL, 'Autodesk.Map.IM.SpatialExportTool');
CREATE TABLE TB_RPT_PARAMETER (ID INTEGER PRIMARY KEY, REPORT_ID INTEGER, NAME TEXT);
INSERT INTO TB_RPT_PARAMETER VALUES (1, 1, 'PERIMETERID'), (2, 1, 'SPATIALMASK');");
            StartSettings.DatabaseFile = "Service=orcl;Username=NE";
            StartSettings.PlugIns = "Autodesk.Map.IM.SpatialExportTool.dll";
            string root = null;
            string[] preview = null;
            RunMain(window =>
            {
                root = window.Controls.OfType<TreeView>().Single().Nodes[0].Text;
                // The callback presses OK on every dialog except the main window, which is itself
                // shown modally and must stay open.
                OracleWorkspace.WithDialogs(() => ServiceRegistry.Active.GetService<ICommandRegistry>().Execute("TBSPATIALREPORTOPEN"),
                    dialog =>
                    {
                        // The main window is shown modally too; it stays open.
                        if (!(dialog is MainWindow))
                            OracleWorkspace.Control<Button>(dialog, "btnOk").PerformClick();
                    });
                preview = Autodesk.Map.IM.Forms.Application.Active.Documents.Active.ReportEngine.Previews.Single();
            });

            Assert.Equal("NE (Oracle)", root);
            // The preview holds the report name followed by each parameter name and its value, one
            // pair per TB_RPT_PARAMETER row.
            Assert.Equal(new[] { "LOTS", "PERIMETERID", "0", "SPATIALMASK", "ANYINTERACT" }, preview);
        }

        /// <summary>Runs the program's Main; once the main window shows, the action gets it and the window closes.</summary>
        private static void RunMain(Action<MainWindow> inWindow)
        {
            Exception failure = null;
            EventHandler idle = null;
            // The handler runs on each idle pass and returns early until a main window is open. It
            // then unsubscribes itself, so the action runs only once.
            idle = (s, e) =>
            {
                var window = System.Windows.Forms.Application.OpenForms.OfType<MainWindow>().FirstOrDefault();
                if (window == null) return;
                System.Windows.Forms.Application.Idle -= idle;
                try
                {
                    inWindow(window);
                }
                catch (Exception ex)
                {
                    // The exception is kept instead of being thrown on the program's thread, and
                    // the window is still closed, so Main ends and Assert.Null reports the failure
                    // on the test thread.
                    failure = ex;
                }
                window.Close();
            };
            System.Windows.Forms.Application.Idle += idle;
            // Main is static and takes no arguments, so it is invoked with a null target and null
            // arguments.
            var thread = new Thread(() => Program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            // Windows Forms needs a single-threaded apartment on the thread that runs its message
            // loop.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // If Main has not returned within 60 seconds, for example because the window never
            // appeared or never closed, the test fails here.
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)));
            Assert.Null(failure);
        }

        [Fact]
        public void AddPathEnvVarProcPrependsTheFolderUnlessThePathContainsIt()
        {
            MethodInfo add = Program.GetMethod("AddPathEnvVarProc", BindingFlags.NonPublic | BindingFlags.Static);
            string saved = Environment.GetEnvironmentVariable("Path");
            try
            {
                // With no Path at all, the folder becomes the whole value.
                Environment.SetEnvironmentVariable("Path", null);
                add.Invoke(null, new object[] { "/opt/im" });
                Assert.Equal("/opt/im", Environment.GetEnvironmentVariable("Path"));

                Environment.SetEnvironmentVariable("Path", "/usr/bin;/bin");
                add.Invoke(null, new object[] { "/opt/im" });
                Assert.Equal("/opt/im;/usr/bin;/bin", Environment.GetEnvironmentVariable("Path"));

                // The path text already contains "/usr" inside "/usr/bin", so the value is left as
                // it was.
                add.Invoke(null, new object[] { "/usr" });
                Assert.Equal("/opt/im;/usr/bin;/bin", Environment.GetEnvironmentVariable("Path"));
            }
            finally
            {
                // Puts the process Path back so that later tests see the original value.
                Environment.SetEnvironmentVariable("Path", saved);
            }
        }
    }
}
