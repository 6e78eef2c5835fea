/*
 * Tests the Oracle industry-model page of the data connect palette. ServiceWith creates a uniquely
 * named service holding the given documents through the FDO provider. Start takes the provider's
 * page and plug-in, resets the parameters, and logs which parameters the plug-in reports as
 * changed. DropDown fills the service, user and password boxes and opens the document list,
 * returning the dialog texts; Mark reads a label's error text. Together these check the listed
 * documents, the error marks and parameter validity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.UI;
using Autodesk.Map.IM.Map.GWS.DataConnect;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.DataStore;
using OSGeo.FDO.Connections;
using Tests.ArcGISDataConnect;
using Tests.CrystalReport;
using Xunit;

namespace Tests.MapGwsDataConnect
{
    public class UIPluginTests : IDisposable
    {
        /// <summary>
        /// Provider name used both to create the test services and to choose the palette page.
        /// </summary>
        private const string Topobase = "Autodesk.Topobase.3.2";

        private readonly DataConnectPalette palette = new DataConnectPalette();
        private readonly List<string> changed = new List<string>();
        private HostConnectionControl page;

        public void Dispose() => palette.Dispose();

        /// <summary>A new Oracle service holding the documents, made by the system user TBSYS (password "tb").</summary>
        private static string ServiceWith(params string[] documents)
        {
            // An eight-character random suffix keeps each test's service separate, so documents
            // made by other tests never appear.
            string service = "ORCL" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (IConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection(Topobase))
            {
                connection.ConnectionString = "Service=" + service + ";Username=TBSYS;Password=tb";
                foreach (string document in documents)
                {
                    var create = (ICreateDataStore)connection.CreateCommand(CommandType.CommandType_CreateDataStore);
                    create.DataStoreProperties.SetProperty("DataStore", document);
                    create.Execute();
                }
            }
            return service;
        }

        /// <summary>The plug-in that the palette's page for the provider loaded, attached, initialized and embedded.</summary>
        private UIPlugin Start()
        {
            page = palette.Page(Topobase);
            var plugin = (UIPlugin)page.ConnectionPlugin;
            // The palette keeps the provider's page and plug-in for the session; each test starts from its defaults.
            plugin.SetConnectionParametersToDefaults();
            plugin.ParameterValueChangedEvent += (s, e) => changed.Add(e.ParameterName);
            return plugin;
        }

        /// <summary>
        /// Searches child controls recursively; Single throws unless exactly one control has the
        /// name. Names are used as the plug-in spells them.
        /// </summary>
        private static T Find<T>(Control plugin, string name) where T : Control => (T)plugin.Controls.Find(name, true).Single();

        private static List<string> DropDown(UIPlugin plugin, string service, string user, string password)
        {
            Find<TextBox>(plugin, "textBoxSeviceName").Text = service;
            Find<TextBox>(plugin, "textBoxTbSysName").Text = user;
            Find<TextBox>(plugin, "textBoxTbSysPassword").Text = password;
            // Dialogs raised while the drop-down handler runs are collected; the list holds their
            // texts and is empty when none appeared.
            return OracleWorkspace.WithDialogs(() => DataConnectPalette.Raise(plugin, "comboBoxWorkspace_DropDown"));
        }

        /// <summary>The error mark that the plug-in's error provider shows beside the label.</summary>
        private static string Mark(UIPlugin plugin, string label)
        {
            // The error provider is private, so it is read by reflection; GetError returns an
            // empty string for a control with no error.
            var errors = (ErrorProvider)typeof(UIPlugin).GetField("defaultErrorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin);
            return errors.GetError(Find<Label>(plugin, label));
        }

        [Fact]
        public void DropDownListsTheServiceDocumentsAndTheChosenOneIsTheDataStore()
        {
            string service = ServiceWith("WATER", "GAS");
            UIPlugin plugin = Start();
            Assert.Equal("Industry model connection", plugin.Title);

            Assert.Empty(DropDown(plugin, service, "TBSYS", "tb"));
            ComboBox documents = Find<ComboBox>(plugin, "comboBoxDocument");
            Assert.Equal(new[] { "WATER", "GAS" }, documents.Items.Cast<string>());
            // Filling the list picks no document, so the parameters are not yet valid.
            Assert.False(plugin.ConnectionParametersValid);

            changed.Clear();
            // Choosing GAS sets DataStore and raises the change event, which is why changed was
            // cleared first.
            documents.SelectedIndex = 1;

            Assert.Contains("DataStore", changed);
            Assert.True(plugin.ConnectionParametersValid);
            Assert.Equal("GAS", plugin.GetConnectionParameter("DataStore"));

            string name = page.ConnectionName;
            DataConnectPalette.Connect(page);
            var parameters = palette.Sources.Find(name).Parameters;
            // Connecting stores the chosen document as DataStore, together with the service and
            // user typed earlier.
            Assert.Equal(new[] { "GAS", service, "TBSYS" }, new[] { parameters["DataStore"], parameters["Service"], parameters["Username"] });
        }

        [Fact]
        public void OracleCodesBecomeMessagesAndMarks()
        {
            string service = ServiceWith("WATER");
            UIPlugin plugin = Start();

            // A rejected password gives one dialog, a mark on the password label and an empty
            // document list.
            Assert.Equal(new[] { "Connection error: The user name or password is not valid." }, DropDown(plugin, service, "TBSYS", "wrong"));
            Assert.Equal("Enter a password.", Mark(plugin, "labelTbSysPassword"));
            Assert.Empty(Find<ComboBox>(plugin, "comboBoxDocument").Items);
            Assert.False(plugin.ConnectionParametersValid);

            Assert.Equal(new[] { "Connection error: The service name cannot be resolved." }, DropDown(plugin, "NOSERVICE", "TBSYS", "tb"));
            Assert.Equal("Enter a service name.", Mark(plugin, "labelSeviceName"));
        }

        [Fact]
        public void EmptyFieldIsMarkedAndNoConnectionIsTried()
        {
            string service = ServiceWith("WATER");
            UIPlugin plugin = Start();

            // An empty user name stops before any connection: no dialog, only the user label's
            // mark, and the service label stays clear.
            Assert.Empty(DropDown(plugin, service, "", "tb"));

            Assert.Equal("Enter a user name.", Mark(plugin, "labelTbSysName"));
            Assert.Equal("", Mark(plugin, "labelSeviceName"));
            Assert.Empty(Find<ComboBox>(plugin, "comboBoxDocument").Items);
            Assert.False(plugin.ConnectionParametersValid);
        }
    }
}
