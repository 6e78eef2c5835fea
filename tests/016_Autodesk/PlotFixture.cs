using System;
using System.Data;
using System.IO;
using System.Reflection;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Plot.Data;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using SysConnection = Autodesk.Map.IM.Data.Sys.SysConnection;

namespace Tests.Plot
{
    /// <summary>
    /// A started application (in the CAD host's product, with the graphics generator and the given plug-in
    /// assemblies) on the workspace "Plots": one document whose meta table lists the plot data model (PLT_PLOT,
    /// PLT_PLOT_MAP), a road class and a note class of the plot topic; its plot library with a template group holding an A4 template
    /// (1:500, plotted to a PDF file) and a plot group.
    /// </summary>
    internal sealed class PlotFixture : IDisposable
    {
        private const string Schema = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT, TOPIC_NAME TEXT, TOPIC_CAPTION TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'PLT_PLOT', 'Area', 'PLOT', 'Plot'), (2, 'PLT_PLOT_MAP', 'Area', 'PLOT', 'Plot'), (3, 'ROAD', 'Line', 'TRAFFIC', 'Traffic'), (4, 'SHEET_NOTE', 'Point', 'PLOT', 'Plot');
CREATE TABLE PLT_PLOT (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE PLT_PLOT_MAP (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE ROAD (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE SHEET_NOTE (FID INTEGER PRIMARY KEY, FID_PLOT INTEGER, GEOM GEOMETRY);
CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER);
INSERT INTO TB_JOB VALUES (1, 'Plotting', 0);";

        public const string PdfPlotter = "DWG To PDF.pc3";
        public const string A4 = "ISO_full_bleed_A4_(210.00_x_297.00_MM)";

        public PlotFixture(bool withPlotDataModel = true, params Assembly[] plugIns)
        {
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "plot" + Guid.NewGuid().ToString("N"))).FullName;
            string file = Path.Combine(Folder, "Plots.sqlite");
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = withPlotDataModel ? Schema : Schema.Replace("(1, 'PLT_PLOT', 'Area', 'PLOT', 'Plot'), (2, 'PLT_PLOT_MAP', 'Area', 'PLOT', 'Plot'), ", string.Empty);
                    command.ExecuteNonQuery();
                }
            }
            ProductInfo.SetCurrentlyRunningProduct(Product.Desktop);
            var sysConnection = new SysConnection(new SQLite { FileName = ":memory:" });
            var assemblies = new Assembly[plugIns.Length + 1];
            assemblies[0] = typeof(GraphicGeneratorPlugIn).Assembly;
            plugIns.CopyTo(assemblies, 1);
            if (CadApplication.DocumentManager.MdiActiveDocument == null)
                CadApplication.DocumentManager.Add(null);
            Application = new EnterpriseApplication(sysConnection, assemblies);
            Application.OpenWorkspace("Plots");
            sysConnection.Documents.Add("Plots", new SQLite { FileName = file });
            Application.Documents.CheckIn("Plots");
            Document = Application.Documents.Open("Plots");
            Document.Connection.Jobs.Selected = Document.Connection.Jobs[1];
            Application.Services.GetService<ISettings>().RepositoryPath = Directory.CreateDirectory(Path.Combine(Folder, "Repository")).FullName;
            if (!withPlotDataModel)
                return;

            PlotConnection = (PlotConnection)PlotConnectionFactory.Instance.CreateConnection(Application, Document.Connection);
            IPlotGroup root;
            try
            {
                root = PlotConnection.Library.Root;
            }
            catch (LibraryItemRootMissingException)
            {
                root = PlotConnection.Library.InitializeRootGroup();
            }
            Templates = (PlotGroup)root.CreateTemplateGroup("Templates");
            Plots = ((PlotGroup)root).CreateGroup("Plots");
            Template = Templates.CreateTemplate("A4 1:500");
            Template.PlotScale = new Scale(1, 500);
            // A4 upright at 1:500 covers 105 x 148.5 m.
            Template.PaperCover = GeomUtils.BuildPolygon(new Point(1000, 2000), 105, 148.5);
            Template.PlotInfo = new PlotOutputInfo { PlotterName = PdfPlotter, PaperName = A4, PlotToFileActive = true, PlotToFileName = Path.Combine(Folder, "Sheet"), PlotToFileOverwrite = true };
        }

        public string Folder { get; }

        public EnterpriseApplication Application { get; }

        public Document Document { get; }

        public PlotConnection PlotConnection { get; }

        public PlotGroup Templates { get; }

        public PlotGroup Plots { get; }

        public PlotTemplate Template { get; }

        /// <summary>
        /// Saves the workspace's default display model (a map with a layer per class) in the repository under
        /// the name, its map set to the coordinate system; returns the map's name.
        /// </summary>
        public string SaveDisplayModel(string resourceId, string coordinateSystem)
        {
            var settings = Application.Services.GetService<ISettings>();
            Autodesk.Map.IM.Display.DisplayModelManagement.IDisplayModel model = Autodesk.Map.IM.Display.DisplayModelManagement.DefaultDisplayModelCreator.Create(settings, Application.Workspace);
            model.Maps[0].Definition.CoordinateSystem = coordinateSystem;
            Autodesk.Map.IM.Display.DisplayModelManagement.DisplayModelsRepositoryFactory.Create(settings).SaveAs(model, resourceId, true);
            return model.Maps[0].Definition.Name;
        }

        /// <summary>Renders the plot into a new drawing (without a progress bar); gives the plot drawing.</summary>
        public static Autodesk.Map.IM.Plot.Api.PltPlotDwg Render(IPlotBase plot)
        {
            using (var renderer = new Autodesk.Map.IM.Plot.Api.PltPlotRenderer(plot))
            {
                renderer.ShowProgressBar = false;
                renderer.Render();
                return renderer.PlotDwg;
            }
        }

        /// <summary>A new plot of the A4 template in the plot group.</summary>
        public PlotInstance NewPlot(string name) => Template.CreatePlot(name, Plots, false);

        public void Dispose()
        {
            Application.Dispose();
        }
    }
}
