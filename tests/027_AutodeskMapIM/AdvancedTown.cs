using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.AdvancedGenerateGraphic;
using Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Forms;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.MapConnector;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using SysConnection = Autodesk.Map.IM.Data.Sys.SysConnection;
using SysUser = Autodesk.Map.IM.Data.Sys.SysUser;

namespace Tests.AdvancedGenerateGraphic
{
    /// <summary>
    /// The framework started in the CAD host's product with the graphics generator (012), the map interface (048) and
    /// the advanced generation's plug-in, on the workspace "Town": one document with a road (0,0 to 200,100) and a
    /// parcel, in its job 7, connected to its feature source as the loader connects an opened document; an open drawing.
    /// </summary>
    internal sealed class AdvancedTown : IDisposable
    {
        /// <param name="admin">Whether the user logged in administers the workspaces.</param>
        /// <param name="oracle">Whether the system connection is on Oracle (the document stays an SQLite file).</param>
        public AdvancedTown(bool admin = false, bool oracle = false)
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "agg" + Guid.NewGuid().ToString("N"))).FullName;
            string file = Path.Combine(folder, "Town.sqlite");
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'ROAD', 'Line'), (2, 'PARCEL', 'Area');
CREATE TABLE ROAD (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE PARCEL (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
INSERT INTO ROAD VALUES (1, 'LINESTRING (0 0, 200 100)');
CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER);
INSERT INTO TB_JOB VALUES (7, 'Survey 7', 0);";
                    command.ExecuteNonQuery();
                }
            }
            ProductInfo.SetCurrentlyRunningProduct(Product.Desktop);
            var sysConnection = new SysConnection(oracle ? new Oracle { UserName = "TBSYS", ServiceName = "orcl" } : (Autodesk.Map.IM.Data.Provider.ConnectionIdentifier)new SQLite { FileName = ":memory:" }) { SelectedUser = admin ? new SysUser("ann", true) : null };
            Application = new EnterpriseApplication(sysConnection,
                new[] { typeof(GraphicGeneratorPlugIn).Assembly, typeof(MapGWSInterface).Assembly, typeof(MapPlugIn).Assembly });
            Application.OpenWorkspace("Town");
            sysConnection.Documents.Add("Town", new SQLite { FileName = file });
            Application.Documents.CheckIn("Town");
            Connection = Application.Documents.Open("Town").Connection;
            Connection.Jobs.Selected = Connection.Jobs[7];
            Application.Services.GetService<ISettings>().RepositoryPath = Directory.CreateDirectory(Path.Combine(folder, "Repository")).FullName;
            if (CadApplication.DocumentManager.MdiActiveDocument == null)
                CadApplication.DocumentManager.Add(null);
            GwsDataConnect.ConnectFeatureSource(Connection, true);
        }

        public EnterpriseApplication Application { get; }

        public TBConnection Connection { get; }

        public IGraphicsGenerator Generator => Application.Services.GetService<IGraphicsGenerator>();

        /// <summary>The captions of the message boxes answered so far.</summary>
        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// Runs the command as the registry runs it. The steps act on its form one after the other (a step may run while
        /// the one before waits for a window it opened); a message box is answered with the next of
        /// <paramref name="answers"/> (Yes when none is left), an input box with the next of <paramref name="inputs"/>.
        /// </summary>
        public void Run(Action<Dialog>[] steps, DialogResult[] answers = null, string[] inputs = null)
        {
            var pendingSteps = new Queue<Action<Dialog>>(steps);
            var pendingAnswers = new Queue<DialogResult>(answers ?? new DialogResult[0]);
            var pendingInputs = new Queue<string>(inputs ?? new string[0]);
            bool started = true;
            Exception failure = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                List<Form> open = System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
                Form box = open.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                Form input = open.FirstOrDefault(f => f.Name == "InputBox");
                var form = open.OfType<GraphicGenerationForm>().FirstOrDefault();
                if (box != null)
                {
                    Messages.Add(box.Text);
                    box.DialogResult = pendingAnswers.Count > 0 ? pendingAnswers.Dequeue() : DialogResult.Yes;
                }
                else if (input != null)
                {
                    input.Controls.Find("tbxValue", true).Single().Text = pendingInputs.Dequeue();
                    ((Button)input.Controls.Find("btnOK", true).Single()).PerformClick();
                }
                else if (form != null && pendingSteps.Count > 0 && started)
                {
                    // Posted, not run in the tick: the timer ticks again while a step waits for a window.
                    Action<Dialog> step = pendingSteps.Dequeue();
                    started = false;
                    form.BeginInvoke((Action)(() =>
                    {
                        started = true;
                        try
                        {
                            step(new Dialog(form));
                        }
                        catch (Exception ex)
                        {
                            // A failed step ends the command: its windows are closed, and the failure is thrown below.
                            failure = failure ?? ex;
                            pendingSteps.Clear();
                            foreach (Form shown in System.Windows.Forms.Application.OpenForms.Cast<Form>().Reverse().ToList())
                                shown.Close();
                        }
                    }));
                }
            };
            timer.Start();
            try
            {
                Application.Services.GetService<ICommandRegistry>().Execute("TBGENERATEGRAPHICADVANCED");
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            if (failure != null)
                throw new InvalidOperationException("A step failed.", failure);
        }

        public void Dispose()
        {
            // Runs what the commands left queued (the zoom after a generation).
            Tests.RibbonItems.RibbonTown.CommandLine(() => CadHost.Host.Run(new StringReader(string.Empty)));
            Application.Dispose();
        }
    }

    /// <summary>The generation form as a user sees it: the controls of the selected document's tab.</summary>
    internal sealed class Dialog
    {
        public Dialog(GraphicGenerationForm form)
        {
            Form = form;
        }

        public GraphicGenerationForm Form { get; }

        public T Find<T>(string name) where T : Control => (T)Form.Controls.Find(name, true).First();

        public void Type(string textBox, string text) => Find<TextBox>(textBox).Text = text;

        public void Click(string button) => Find<Button>(button).PerformClick();

        /// <summary>Clicks the item of the viewport menu (the menu the button beside the list opens).</summary>
        public void Menu(string item)
        {
            var control = (Control)Find<Control>("cbxViewport").Parent.Parent;
            var menu = (ContextMenuStrip)control.GetType().GetField("contextMenuViewport", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(control);
            menu.Items[item].PerformClick();
        }

        /// <summary>The settings window opened by Advanced.</summary>
        public Form Settings => System.Windows.Forms.Application.OpenForms.Cast<Form>().Last(f => f.Visible && f != Form);

        /// <summary>Easting, northing, width and height, as shown.</summary>
        public string[] Fields => new[] { "tbxEasting", "tbxNorthing", "tbxWidth", "tbxHeight" }.Select(n => Find<TextBox>(n).Text).ToArray();

        /// <summary>The viewport entries of the selected document's list, as shown.</summary>
        public string[] Viewports => Find<ComboBox>("cbxViewport").Items.Cast<object>().Select(i => i.ToString()).ToArray();

        /// <summary>Types centre and size, then clicks Generate.</summary>
        public void Generate(string easting, string northing, string width, string height)
        {
            Type("tbxEasting", easting);
            Type("tbxNorthing", northing);
            Type("tbxWidth", width);
            Type("tbxHeight", height);
            Click("btnGenerate");
        }
    }
}
