/*
 * Tests that drive the data connect palette through a command host. Each test gets a fresh temp
 * folder holding a shape-file schema with Parcels and Roads classes. It then loads the extension
 * assembly, opens a new drawing and clears the error stack, and Dispose hides the palette and
 * deletes the folder. Commands go through Run, which feeds text to the host and captures its
 * output, and private UI state is reached by reflection through Get and Call. Tree changes are
 * applied only once the host passes an empty Run, so many tests follow an action with
 * Run(string.Empty) before asserting.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Gis.Map.DataConnect;
using Autodesk.Gis.Map.DataConnect.Plugins;
using Autodesk.Gis.Map.DataConnect.UI;
using Autodesk.Gis.Map.MdfModelHelpers;
using Autodesk.Gis.Map.Platform;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Schema;
using OSGeo.MapGuide;
using Xunit;
using Host = CadHost.Host;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.DataConnect
{
    /// <summary>An outside connection plug-in as a vendor ships it: its control asks for one file.</summary>
    [DataConnectPlugin("Test.Files.1.0")]
    public class FileConnectionPlugin : UserControl, IDataConnectConnectionPlugin
    {
        /// <summary>
        /// Set by Attach and cleared by Detach; the hosting test checks that it is non-null once
        /// the plug-in is shown.
        /// </summary>
        public IDataConnectPluginHost Host;
        public string Provider;
        /// <summary>
        /// Starts empty, so ConnectionParametersValid stays false until SetConnectionParameter
        /// stores a non-empty path.
        /// </summary>
        private string file = string.Empty;

        public event ParameterValueChangedEventHandler ParameterValueChangedEvent;

        public void Attach(IDataConnectPluginHost host) => Host = host;

        public void Detach() => Host = null;

        public void Initialize(string providerName) => Provider = providerName;

        public UserControl ClientControl => this;

        public string[] ConnectionParameterNames => new[] { "File" };

        /// <summary>
        /// Any name other than "File" yields null rather than an empty string.
        /// </summary>
        public string GetConnectionParameter(string name) => name == "File" ? file : null;

        public void SetConnectionParameter(string name, string value)
        {
            // Unknown names are ignored and raise no event.
            if (name != "File") return;
            file = value;
            // The value is stored before the event fires, so a handler that calls
            // GetConnectionParameter sees the new path; with no handler attached the call does
            // nothing.
            ParameterValueChangedEvent?.Invoke(this, new ParameterValueChangedEventArgs(name));
        }

        /// <summary>
        /// Resets the path without raising ParameterValueChangedEvent.
        /// </summary>
        public void SetConnectionParametersToDefaults() => file = string.Empty;

        /// <summary>
        /// For example, an empty path gives false and "C:\a.txt" gives true.
        /// </summary>
        public bool ConnectionParametersValid => file.Length > 0;
    }

    /// <summary>
    /// The data connect palette as the host runs it: loaded with its assembly, started by MAPCONNECT, its tree
    /// filled on idle from the active drawing's feature sources and map layers, its pages per node.
    /// </summary>
    public class DataConnectTests : IDisposable
    {
        /// <summary>
        /// Covers public and non-public, instance and static members; FlattenHierarchy also lets
        /// static members declared on base types be found.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each test instance gets its own
        /// folder and no two share shape files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dc038-" + Guid.NewGuid().ToString("N"));
        private readonly Document document;

        public DataConnectTests()
        {
            // The folder must exist before ApplyShapeSchema points the SHP provider at it.
            Directory.CreateDirectory(folder);
            ApplyShapeSchema("Parcels", "Roads");
            Host.Load(typeof(DataConnectExtApp).Assembly);
            // The new drawing's Database is the one that Sources and Layer work against.
            document = CoreApplication.DocumentManager.Add(null);
            // Cleared so that assertions on AcMapErrorStack.Entries see only what this test
            // pushed.
            AcMapErrorStack.Clear();
        }

        public void Dispose()
        {
            Run("MAPCONNECTHIDE");
            // Recursive delete, because the schema and the tests leave files in the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Redirects Host.Out to capture what the commands print, then restores the console. The
        /// appended newline ends the last input line, so Run(string.Empty) still sends one "\n",
        /// which gives the host a pass that lets queued work run.
        /// </summary>
        private static string Run(string input)
        {
            var output = new StringWriter();
            Host.Out = output;
            Host.Run(new StringReader(input + "\n"));
            Host.Out = Console.Out;
            return output.ToString();
        }

        /// <summary>
        /// Walks up from the runtime type, because GetField does not return private fields declared
        /// on base classes. The first match wins, so a derived field hides a base one. A missing
        /// field returns null, which looks the same as a field holding null.
        /// </summary>
        private static object Get(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any);
                if (field != null) return field.GetValue(target);
            }
            return null;
        }

        /// <summary>
        /// Takes the first method whose name and parameter count match. Argument types are not
        /// compared, and First throws InvalidOperationException when nothing matches.
        /// </summary>
        private static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);

        private static AcMapDataConnectUI Ui => DataConnectExtApp.DataConnectUI;

        private static TreeView Tree => (TreeView)Get(Ui, "treeViewDataSources");

        /// <summary>
        /// The shown page is the first child of panelMain; this throws if the panel is empty.
        /// </summary>
        private static Control Page => ((Panel)Get(Ui, "panelMain")).Controls[0];

        /// <summary>
        /// Matches each step against TreeNode.Name, the key, not the displayed Text. For example,
        /// ("OSGeo.SHP.4.2", "Parcels", "Parcel lots") goes provider, then connection, then layer.
        /// It returns null at the first missing step and also for an empty path.
        /// </summary>
        private static TreeNode Node(params string[] path)
        {
            TreeNodeCollection nodes = Tree.Nodes;
            TreeNode node = null;
            foreach (string name in path)
            {
                node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Name == name);
                if (node == null) return null;
                nodes = node.Nodes;
            }
            return node;
        }

        /// <summary>The shape folder's schema: a feature class with a geometry per name.</summary>
        private void ApplyShapeSchema(params string[] classes)
        {
            // The schema is named "Default", which is why the tests qualify classes as
            // "Default:Parcels" and "Default:Roads".
            var schema = new FeatureSchema("Default", string.Empty);
            foreach (string name in classes)
            {
                var featureClass = new FeatureClass(name, string.Empty);
                // One geometric property per class, named "Geometry", matching the
                // GeometryPropertyName that Layer sets.
                featureClass.Properties.Add(new GeometricPropertyDefinition("Geometry", string.Empty));
                schema.Classes.Add(featureClass);
            }
            // DefaultFileLocation points the SHP provider at the test folder, so the applied
            // classes are created there; the using block closes the connection afterwards.
            using (var connection = FeatureAccessManager.GetConnectionManager().CreateConnection("OSGeo.SHP.4.2"))
            {
                connection.ConnectionInfo.ConnectionProperties.SetProperty("DefaultFileLocation", folder);
                connection.Open();
                var apply = (IApplySchema)connection.CreateCommand(CommandType.CommandType_ApplySchema);
                apply.FeatureSchema = schema;
                apply.Execute();
            }
        }

        /// <summary>
        /// Bound to this test's drawing, so sources made in one test are not seen by another
        /// drawing.
        /// </summary>
        private AcMapFeatureSourceManager Sources => AcMapFeatureSourceManager.GetInstance(document.Database);

        private IGWSFeatureSource ShapeSource(string name)
        {
            IGWSFeatureSource source = Sources.Create(name, "OSGeo.SHP.4.2", false);
            // The location is set before Connect, so the source opens the folder that holds the
            // Parcels and Roads classes.
            source.Parameters["DefaultFileLocation"] = folder;
            source.Connect();
            return source;
        }

        private void Layer(string name, string source, string className) =>
            AcMapMap.GetMap(document.Database).GetLayers().Add(new AcMapLayer(name, new MgResourceIdentifier("Library://" + name + ".LayerDefinition"),
                FeatureSourceHelper.URIForName(source), className) { GeometryPropertyName = "Geometry" });

        /// <summary>Selects the node as a click does; the page and plug-in follow.</summary>
        private static void Select(TreeNode node)
        {
            // Clearing first means that selecting the already selected node still counts as a
            // change, so the selection handlers run again.
            Tree.SelectedNode = null;
            Tree.SelectedNode = node;
        }

        [Fact]
        public void MapConnectShowsAndHidesThePaletteWithTheInstalledProviders()
        {
            Run("MAPCONNECT");
            Assert.True(DataConnectExtApp.PaletteSet.Visible);
            // Provider nodes at the root are keyed by provider name.
            Assert.Contains("OSGeo.SHP.4.2", Tree.Nodes.Cast<TreeNode>().Select(n => n.Name));
            Run("MAPCONNECTHIDE");
            Assert.False(DataConnectExtApp.PaletteSet.Visible);
        }

        [Fact]
        public void PlusMapConnectSelectsTheNamedSource()
        {
            ShapeSource("Roads");
            // The line after the command answers its prompt with the source name to select.
            Run("+MAPCONNECT\nRoads");
            Assert.True(DataConnectExtApp.PaletteSet.Visible);
            Assert.Equal("Roads", Tree.SelectedNode.Name);
        }

        [Fact]
        public void TreeShowsProvidersThenConnectionsThenLayers()
        {
            ShapeSource("Parcels");
            Layer("Parcel lots", "Parcels", "Default:Parcels");
            Run("MAPCONNECT");
            // The provider node's text is a caption built from the provider's short name.
            Assert.Equal("Add SHP Connection", Node("OSGeo.SHP.4.2").Text);
            // The industry model provider's short name gives way to its own caption.
            Assert.Equal("Add Enterprise Industry Model Connection", Node("Autodesk.Topobase.3.2").Text);
            Assert.Equal("Parcel lots", Node("OSGeo.SHP.4.2", "Parcels", "Parcel lots").Text);
            // ImageKey reflects connection state; it becomes "disconnected" after a Disconnect.
            Assert.Equal("connected", Node("OSGeo.SHP.4.2", "Parcels").ImageKey);
            // A provider with no sources in the drawing has no child nodes.
            Assert.Empty(Node("OSGeo.SDF.4.2").Nodes);
        }

        [Fact]
        public void QueuedTreeEventsWaitForIdleAndLayerAddsMerge()
        {
            ShapeSource("Parcels");
            Run("MAPCONNECT");
            Layer("A", "Parcels", "Default:Parcels");
            Layer("B", "Parcels", "Default:Roads");
            // Two notifications for layers of the same source merge into one queued event, and the
            // tree stays unchanged until the empty Run.
            Ui.LayerSourceAdded("A");
            Ui.LayerSourceAdded("B");
            var queue = (ICollection)Get(Ui, "_treeNodeQueuedEvents");
            Assert.Equal(1, queue.Count);
            Assert.Null(Node("OSGeo.SHP.4.2", "Parcels", "A"));
            Run(string.Empty);
            Assert.NotNull(Node("OSGeo.SHP.4.2", "Parcels", "A"));
            // After the idle pass the selection rests on the last layer announced, B.
            Assert.Equal("B", Tree.SelectedNode.Name);
        }

        [Fact]
        public void EachNodeShowsItsPage()
        {
            ShapeSource("Parcels");
            // "Closed" is created but never connected, so its node shows the edit page, while the
            // connected Parcels shows the browse page.
            Sources.Create("Closed", "OSGeo.SHP.4.2", false);
            Layer("Parcel lots", "Parcels", "Default:Parcels");
            Run("MAPCONNECT");
            // The page follows the node kind: a provider gives the add page, an unconnected source
            // gives the edit page, a connected source gives the browse page, and a layer gives the
            // configure page. Each kind hosts the provider's own control in panelPluginControl.
            Select(Node("OSGeo.SDF.4.2"));
            Assert.IsType<ConnectionAddControl>(Page);
            Assert.IsType<SDFConnectionControl>(((ConnectionAddControl)Page).panelPluginControl.Controls[0]);
            Select(Node("OSGeo.SHP.4.2", "Closed"));
            Assert.IsType<ConnectionEditControl>(Page);
            Assert.IsType<SHPConnectionControl>(((ConnectionEditControl)Page).panelPluginControl.Controls[0]);
            Select(Node("OSGeo.SHP.4.2", "Parcels"));
            Assert.IsType<ConnectionBrowseControl>(Page);
            Assert.IsType<GenericBrowseSchemaControl>(((ConnectionBrowseControl)Page).panelPluginControl.Controls[0]);
            Select(Node("OSGeo.SHP.4.2", "Parcels", "Parcel lots"));
            var configure = (GenericConfigureLayerControl)((ConnectionConfigureSourceControl)Page).panelPluginControl.Controls[0];
            // The configure list holds one row each for the schema, the class and the geometry
            // property.
            var rows = ((ListView)Get(configure, "_schemaClassTreeView")).Items.Cast<ListViewItem>().Select(i => i.Text);
            Assert.Equal(new[] { "Default", "Parcels", "Geometry" }, rows);
        }

        [Fact]
        public void AProviderWithoutAPlugInShowsAWarningAndPushesTheError()
        {
            // A registered provider for which no connection control is found.
            FeatureAccessManager.GetProviderRegistry().RegisterProvider("Vendor.Unknown.1.0", "Unknown", "No plug-in", "1.0", "4.2", "unknown.dll", false);
            Run("MAPCONNECT");
            Select(Node("Vendor.Unknown.1.0"));
            Panel panel = ((ConnectionAddControl)Page).panelPluginControl;
            // The failure shows as a label inside the add page and is also pushed onto
            // AcMapErrorStack with the same text.
            Assert.Equal("Failed to load connection control", panel.Controls.Find("labelMsg", true).Single().Text);
            Assert.Contains("Failed to load connection control", AcMapErrorStack.Entries.Select(e => e.Value));
        }

        /// <summary>
        /// Opens the palette, selects the SDF provider and returns the SDF control hosted in its
        /// add page.
        /// </summary>
        private SDFConnectionControl SdfPage()
        {
            Run("MAPCONNECT");
            Select(Node("OSGeo.SDF.4.2"));
            return (SDFConnectionControl)((ConnectionAddControl)Page).panelPluginControl.Controls[0];
        }

        [Fact]
        public void ConnectOpensTheFileAsANewConnection()
        {
            string file = Path.Combine(folder, "Wells.sdf");
            // An empty file is written only so that the path exists.
            File.WriteAllText(file, string.Empty);
            SDFConnectionControl page = SdfPage();
            // The default name takes the first free number, here SDF_1.
            Assert.Equal("SDF_1", page.ConnectionName);
            page.SourceFileName = file;
            // The click handler is invoked directly. The following empty Run applies the queued
            // tree update, which selects the new node and shows its browse page.
            Call(page, "buttonConnect_Click", page, EventArgs.Empty);
            Run(string.Empty);
            Assert.True(FeatureSourceHelper.IsConnected("SDF_1"));
            Assert.Equal(file, Sources.Find("SDF_1").Parameters["File"]);
            Assert.Equal("SDF_1", Tree.SelectedNode.Name);
            Assert.IsType<ConnectionBrowseControl>(Page);
        }

        [Fact]
        public void ConnectToAMissingFileKeepsNoConnectionAndShowsTheErrors()
        {
            SDFConnectionControl page = SdfPage();
            page.SourceFileName = Path.Combine(folder, "missing.sdf");
            // Output is captured by hand because the handler runs outside Run, and it prints its
            // errors to Host.Out.
            var output = new StringWriter();
            Host.Out = output;
            Call(page, "buttonConnect_Click", page, EventArgs.Empty);
            Host.Out = Console.Out;
            // A failed connect leaves no source named SDF_1 behind.
            Assert.False(FeatureSourceHelper.Contains("SDF_1"));
            Assert.Contains("Error: Failed to connect", output.ToString());
            Assert.Contains("missing.sdf' does not exist", output.ToString());
        }

        [Fact]
        public void OutsidePlugInIsHostedAndItsParametersConnectAndComeBack()
        {
            // Registers the provider, then passes the plug-in type to
            // AddProviderPluginInfoForPluginTypes along with the factory's static table. This
            // gives the table an entry for the type whose attribute names that provider.
            FeatureAccessManager.GetProviderRegistry().RegisterProvider("Test.Files.1.0", "Files", "Test files", "1.0", "4.2", "files.dll", false);
            var factoryType = typeof(DataConnectExtApp).Assembly.GetType("Autodesk.Gis.Map.DataConnect.UI.ConnectionPluginControlFactory");
            object factory = factoryType.GetProperty("Instance").GetValue(null);
            var table = (Hashtable)factoryType.GetField("_pluginInfoDataConnectConnection", Any).GetValue(null);
            typeof(DataConnectExtApp).Assembly.GetType("Module1").GetMethod("AddProviderPluginInfoForPluginTypes", Any)
                .Invoke(null, new object[] { new[] { typeof(FileConnectionPlugin) }, table });
            Run("MAPCONNECT");
            Select(Node("Test.Files.1.0"));
            // The provider's page is a HostConnectionControl. Its plug-in has already been
            // initialized with the provider name and attached to a host, and the plug-in's own
            // control sits in panelPluginControlHost.
            var host = (HostConnectionControl)((ConnectionAddControl)Page).panelPluginControl.Controls[0];
            var plugIn = (FileConnectionPlugin)host.ConnectionPlugin;
            Assert.Equal("Test.Files.1.0", plugIn.Provider);
            Assert.NotNull(plugIn.Host);
            Assert.Same(plugIn, ((Panel)Get(host, "panelPluginControlHost")).Controls[0]);
            string file = Path.Combine(folder, "a.txt");
            File.WriteAllText(file, string.Empty);
            // Raises ParameterValueChangedEvent, so the host sees the new path before Connect.
            plugIn.SetConnectionParameter("File", file);
            string name = host.ConnectionName;
            Call(host, "buttonConnect_Click", host, EventArgs.Empty);
            Run(string.Empty);
            Assert.Equal(file, Sources.Find(name).Parameters["File"]);
            // After the disconnect and after the plug-in's value is cleared, selecting the
            // connection node must push the source's saved "File" parameter back into the plug-in.
            FeatureSourceHelper.Disconnect(name);
            plugIn.SetConnectionParameter("File", string.Empty);
            Ui.RefreshState();
            Select(Node("Test.Files.1.0", name));
            Assert.Equal(file, plugIn.GetConnectionParameter("File"));
        }

        [Fact]
        public void ConnectWithoutThePaletteOpensTheFile()
        {
            string file = Path.Combine(folder, "Wells.sdf");
            File.WriteAllText(file, string.Empty);
            // The plug-in is used with no palette; Attach takes the provider name and null, and
            // Connect creates the source under the page's connection name.
            var plugIn = new SDFConnectionPlugin();
            var page = (SDFConnectionControl)plugIn.PluginControl;
            plugIn.Attach("OSGeo.SDF.4.2", null);
            page.SourceFileName = file;
            Assert.Equal(OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open, plugIn.Connect());
            Assert.Equal(file, Sources.Find(page.ConnectionName).Parameters["File"]);
        }

        [Fact]
        public void SavedParametersOfEitherModeComeBackIntoThePage()
        {
            var plugIn = new ArcGISProConnectionPlugin();
            var page = (ArcGISProConnectionControl)plugIn.PluginControl;
            // The saved parameters must restore the field of whichever mode was active:
            // FileLocation in "FILE" mode and InstanceName in "SDE" mode.
            page.Mode = "FILE";
            page.FileLocation = @"C:\data\town.gdb";
            IDictionary saved = plugIn.ConnectionParameters;
            page.FileLocation = string.Empty;
            plugIn.ConnectionParameters = saved;
            Assert.Equal(@"C:\data\town.gdb", page.FileLocation);
            page.Mode = "SDE";
            page.InstanceName = "sde:sqlserver:gis01";
            saved = plugIn.ConnectionParameters;
            page.InstanceName = string.Empty;
            plugIn.ConnectionParameters = saved;
            Assert.Equal("sde:sqlserver:gis01", page.InstanceName);
        }

        [Fact]
        public void TwoStageConnectMakesTheSourceOfTheChosenDataStoreAndVersion()
        {
            // The Oracle server plays a data store of a service as the SQLite file DATASTORE@SERVICE.sqlite in its folder.
            string service = "orcl" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The random service suffix keeps runs apart, and the finally block removes the file
            // even when an assertion fails.
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Oracle")).FullName, "TOWN@" + service + ".sqlite");
            File.WriteAllBytes(file, new byte[0]);
            try
            {
                Run("MAPCONNECT");
                Select(Node("Autodesk.Oracle.4.2"));
                var page = (OracleConnectionControl)((ConnectionAddControl)Page).panelPluginControl.Controls[0];
                page.ServiceName = service;
                page.DataStoreName = "TOWN";
                // RefreshVersions fills the versions tree for the chosen service and data store;
                // the test picks its first node, which the assertion below expects to be LIVE.
                var versions = (RdbmsVersionsCtrlHelper)Get(page, "_rdbmsVersionsCtrlHelper");
                versions.RefreshVersions();
                var tree = ((Autodesk.Gis.Map.UI.ComboBoxTree)versions.VersionsControl).Tree;
                tree.SelectedNode = tree.Nodes[0];
                string name = page.ConnectionName;
                Call(page, "buttonConnect_Click", page, EventArgs.Empty);
                Run(string.Empty);
                // The stage-two parameters hold the chosen data store; BeforeConnect kept the chosen version.
                var parameters = Sources.Find(name).Parameters;
                Assert.Equal(new[] { service, "TOWN", "LIVE" }, new[] { parameters["Service"], parameters["DataStore"], parameters["Version"] });
                // The page fields are cleared, so the values the edit page shows after the
                // disconnect must come from the stored source parameters.
                page.DataStoreName = page.VersionName = string.Empty;
                // Disconnecting the selected connection switches its node to the edit page once
                // the empty Run has passed.
                Node("Autodesk.Oracle.4.2", name).ContextMenuStrip.Items["Disconnect"].PerformClick();
                Run(string.Empty);
                var edit = (OracleConnectionControl)((ConnectionEditControl)Page).panelPluginControl.Controls[0];
                Assert.Equal(new[] { "TOWN", "LIVE" }, new[] { edit.DataStoreName, edit.VersionName });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AddToMapAddsTheClassesTickedInTheListAsLayers()
        {
            ShapeSource("Parcels");
            Run("MAPCONNECT");
            Select(Node("OSGeo.SHP.4.2", "Parcels"));
            var browse = (GenericBrowseSchemaControl)((ConnectionBrowseControl)Page).panelPluginControl.Controls[0];
            var list = (ListView)Get(browse, "_schemaClassTreeView");
            var rows = list.Items.Cast<SchemaClassTreeViewItem>().ToList();
            // Only feature-class rows are compared, and they are sorted because the list order is
            // not asserted.
            Assert.Equal(new[] { "Parcels", "Roads" }, rows.Where(r => r.IsFeatureClass).Select(r => r.Text).OrderBy(t => t));
            // A click on the check box drawn in the row ticks it; the Add to Map button adds the ticked classes.
            SchemaClassTreeViewItem roads = rows.Single(r => r.Text == "Roads");
            // The refresh and the idle pass let the rows be drawn, which is when CheckBoxRect gets
            // its value.
            list.Refresh();
            Run(string.Empty);
            var box = (System.Drawing.Rectangle)roads.CheckBoxRect;
            // The click lands one pixel inside the box's left edge and the row's top edge, so the
            // list treats it as a hit on the check box.
            Call(list, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, box.X + 1, roads.Bounds.Y + 1, 0));
            Assert.True(roads.Checked);
            Run(string.Empty);
            ((ToolStripSplitButton)Get(browse, "addToMapSplitButton")).PerformButtonClick();
            Run(string.Empty);
            // The new layer takes the class name, uses Parcels as its source, appears under the
            // connection and has its tick cleared in the list.
            Assert.Equal(new[] { "Roads" }, LayerSourceHelper.NamesUsingFeatureClass("Default:Roads", "Geometry").Cast<string>());
            Assert.Equal("Parcels", LayerSourceHelper.FeatureSourceName("Roads"));
            Assert.NotNull(Node("OSGeo.SHP.4.2", "Parcels", "Roads"));
            Assert.False(rows.Single(r => r.Text == "Roads").Checked);
        }

        [Fact]
        public void AddToMapNumbersALayerNameThatIsTaken()
        {
            ShapeSource("Parcels");
            // An existing layer already holds the name "Roads", so adding the class again yields
            // "Roads_1".
            Layer("Roads", "Parcels", "Default:Roads");
            Run("MAPCONNECT");
            Select(Node("OSGeo.SHP.4.2", "Parcels"));
            var browse = (GenericBrowseSchemaControl)((ConnectionBrowseControl)Page).panelPluginControl.Controls[0];
            ((ListView)Get(browse, "_schemaClassTreeView")).Items.Cast<SchemaClassTreeViewItem>().Single(r => r.Text == "Roads").Checked = true;
            Call(browse, "buttonAddToMap_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "Roads", "Roads_1" }, LayerSourceHelper.NamesUsingFeatureClass("Default:Roads").Cast<string>());
        }

        [Fact]
        public void ARenamedSourceIsFoundByItsNewName()
        {
            ShapeSource("Parcels");
            Run("MAPCONNECT");
            // After the rename notice, selecting by the new name must still find the node.
            Ui.FeatureSourceRenamed("Parcels", "Lots");
            Ui.SelectFeatureSource("Lots");
            Assert.Equal("Lots", Tree.SelectedNode?.Name);
        }

        [Fact]
        public void ConnectionMenuDisconnectsAndDeletes()
        {
            ShapeSource("Parcels");
            Run("MAPCONNECT");
            // Each menu action is followed by an idle pass before the tree is checked. Disconnect
            // changes the image key, Duplicate adds Parcels_1 with the same provider, and Delete
            // removes both the source and its node.
            Node("OSGeo.SHP.4.2", "Parcels").ContextMenuStrip.Items["Disconnect"].PerformClick();
            Run(string.Empty);
            Assert.False(FeatureSourceHelper.IsConnected("Parcels"));
            Assert.Equal("disconnected", Node("OSGeo.SHP.4.2", "Parcels").ImageKey);
            Node("OSGeo.SHP.4.2", "Parcels").ContextMenuStrip.Items["Duplicate"].PerformClick();
            Run(string.Empty);
            Assert.Equal("OSGeo.SHP.4.2", FeatureSourceHelper.ProviderName("Parcels_1"));
            Assert.NotNull(Node("OSGeo.SHP.4.2", "Parcels_1"));
            Node("OSGeo.SHP.4.2", "Parcels").ContextMenuStrip.Items["Delete"].PerformClick();
            Run(string.Empty);
            Assert.False(FeatureSourceHelper.Contains("Parcels"));
            Assert.Null(Node("OSGeo.SHP.4.2", "Parcels"));
        }

        [Fact]
        public void HelpOpensTheTopicOfTheSelectedProvider()
        {
            ShapeSource("Parcels");
            Run("MAPCONNECT");
            Select(Node("OSGeo.SHP.4.2", "Parcels"));
            var output = new StringWriter();
            Host.Out = output;
            // The help handler is called directly, and the topic it opens for the selected SHP
            // connection appears in the host output.
            Call(Ui, "treeViewDataSources_HelpRequested", Tree, new HelpEventArgs(default(System.Drawing.Point)));
            Host.Out = Console.Out;
            Assert.Contains("data_connect_shp", output.ToString());
        }

        [Fact]
        public void SpatialContextOverrideIsKeptWithTheSource()
        {
            ShapeSource("Parcels");
            using (var form = new SpatialContextForm("Parcels"))
            {
                // The third column (SubItems[2]) holds a context's coordinate system. Editing it
                // and pressing OK records the context as changed and stores the override for the
                // source.
                var list = (ListView)Get(form, "listViewSpatialContexts");
                Assert.Equal("Default", list.Items[0].Text);
                list.Items[0].SubItems[2].Text = CoordSysUtils.CombineCoordinateSystem("LL84", null);
                Call(form, "OnOk");
                Assert.Equal(new[] { "Default" }, form.ChangedSpatialContexts);
            }
            Assert.Equal("LL84", SupplementalSpatialContextInfoHelper.GetSSCICoordinateSystem("Parcels", "Default"));
            using (var form = new SpatialContextForm("Parcels"))
            {
                var list = (ListView)Get(form, "listViewSpatialContexts");
                // Emptying the column and pressing OK again leaves an empty string as the stored
                // coordinate system.
                list.Items[0].SubItems[2].Text = string.Empty;
                Call(form, "OnOk");
            }
            Assert.Equal(string.Empty, SupplementalSpatialContextInfoHelper.GetSSCICoordinateSystem("Parcels", "Default"));
        }

        [Fact]
        public void CompoundCoordinateSystemsSplitAtThePlus()
        {
            // Combine and uncombine round-trip a horizontal and vertical pair. A single code gives
            // null as the vertical part, and an unknown EPSG code maps to an empty string.
            Assert.Equal(Tuple.Create("LL84", "NAVD88"), CoordSysUtils.UnCombineCoordinateSystem(CoordSysUtils.CombineCoordinateSystem("LL84", "NAVD88")));
            Assert.Null(CoordSysUtils.UnCombineCoordinateSystem("LL84").Item2);
            Assert.Equal("LL84", DataConnectUtils.EPSGCodeToMentorCode("4326"));
            Assert.Equal(string.Empty, DataConnectUtils.EPSGCodeToMentorCode("999999"));
            Assert.True(CoordSysUtils.IsProjectedCS("UTM84-32N"));
            Assert.False(CoordSysUtils.IsProjectedCS("LL84+NAVD88"));
        }

        [Fact]
        public void UniqueNamesSkipTheTakenOnes()
        {
            // SHP_1 is taken, so the next generated name is SHP_2. The list-based overload starts
            // numbering at 1, so with "Roads_1" taken it returns "Roads_2" rather than plain
            // "Roads".
            ShapeSource("SHP_1");
            Assert.Equal("SHP_2", FeatureSourceHelper.GenerateUniqueName("SHP"));
            Assert.Equal("Roads_2", DataConnectUtils.GenerateUniqueName(new ArrayList { "Roads_1" }, "Roads"));
        }
    }
}
