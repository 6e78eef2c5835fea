/*
 * Drives the ArcGIS data connect plug-in through the page the palette shows for its provider,
 * editing its text boxes and tab as a user would and checking the connection parameters it
 * exposes. xUnit builds a new test instance per test, so each test opens its own palette and
 * Dispose hides it again. Start resets the shared plug-in, selects the first tab and then records
 * every ParameterValueChangedEvent name in the changed list that the asserts compare. The last
 * test builds a bare plug-in to check the preconditions of Initialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArcGISDataConnectPlugin;
using Autodesk.Gis.Map.DataConnect.Plugins;
using Tests.CrystalReport;
using Xunit;

namespace Tests.ArcGISDataConnect
{
    public class MapDataConnectPluginTests : IDisposable
    {
        /// <summary>
        /// Selects the palette's tree node and is compared with the plug-in's ProviderName and the
        /// licence message.
        /// </summary>
        private const string ArcGis = "OSGeo.ArcGIS.3.7";

        /// <summary>
        /// Exists only so Attach has a host and Initialize gets past its host check; parameter
        /// changes are ignored.
        /// </summary>
        private class Host : IDataConnectPluginHost
        {
            public object HostApplication => this;

            public void ParameterValueChanged(object objSrc)
            {
            }
        }

        private readonly DataConnectPalette palette = new DataConnectPalette();
        private readonly List<string> changed = new List<string>();

        public void Dispose() => palette.Dispose();

        /// <summary>The plug-in that the palette's page for the provider loaded, attached, initialized and embedded.</summary>
        private MapDataConnectPlugin Start()
        {
            var plugin = (MapDataConnectPlugin)palette.Page(ArcGis).ConnectionPlugin;
            // The palette keeps the provider's page and plug-in for the session; each test starts from its defaults.
            plugin.SetConnectionParametersToDefaults();
            // Tab 0 is the file location tab; server tests switch to index 1 after Start.
            Find<TabControl>(plugin, "tabControlConnections").SelectedIndex = 0;
            // Subscribed after the reset, so the default values applied above leave no entries in
            // changed.
            plugin.ParameterValueChangedEvent += (s, e) => changed.Add(e.ParameterName);
            return plugin;
        }

        /// <summary>
        /// Searches nested controls by name; Single throws if the name is missing or matches more
        /// than one control.
        /// </summary>
        private static T Find<T>(Control plugin, string name) where T : Control => (T)plugin.Controls.Find(name, true).Single();

        [Fact]
        public void ProviderWithoutLicenceDisablesThePlugIn()
        {
            MapDataConnectPlugin plugin = Start();

            Assert.False(plugin.Enabled);
            Assert.Equal(ArcGis, plugin.ProviderName);
            Assert.NotNull(plugin.Host);
            Assert.Equal("ArcGIS connection", plugin.Title);
        }

        [Fact]
        public void FileTabGivesTheLocationWhileItExists()
        {
            MapDataConnectPlugin plugin = Start();
            // A unique folder name, because the folder must really exist for FileLocation to count
            // as valid.
            string folder = Path.Combine(Path.GetTempPath(), "gdb" + Guid.NewGuid().ToString("N") + ".gdb");
            Directory.CreateDirectory(folder);

            Find<TextBox>(plugin, "txtFileName").Text = folder;

            Assert.Equal(new[] { "FileLocation" }, changed);
            Assert.True(plugin.ConnectionParametersValid);
            Assert.Equal(new[] { "FileLocation" }, plugin.ConnectionParameterNames);
            Assert.Equal(folder, plugin.GetConnectionParameter("FileLocation"));

            // Deleting the folder without touching the text box makes the plug-in invalid, so
            // validity follows the folder's existence when read.
            Directory.Delete(folder);
            Assert.False(plugin.ConnectionParametersValid);
            Assert.Null(plugin.ConnectionParameterNames);
            Assert.Throws<KeyNotFoundException>(() => plugin.GetConnectionParameter("FileLocation"));
        }

        [Fact]
        public void ServerTabGivesAllSixParametersButIsInvalidWithoutAVersion()
        {
            MapDataConnectPlugin plugin = Start();
            Find<TabControl>(plugin, "tabControlConnections").SelectedIndex = 1;
            Find<TextBox>(plugin, "txtServerName").Text = "gis01";
            Find<TextBox>(plugin, "txtInstanceName").Text = "5151";
            Find<TextBox>(plugin, "txtLoginName").Text = "sde";

            // All six names are listed though datastore, password and version are empty; with no
            // version chosen the set is invalid, and Version reads as an empty string.
            Assert.False(plugin.ConnectionParametersValid);
            Assert.Equal(new[] { "SDE Server", "SDE Instance", "SDE Datastore", "Username", "Password", "Version" }, plugin.ConnectionParameterNames);
            Assert.Equal("5151", plugin.GetConnectionParameter("SDE Instance"));
            Assert.Equal("", plugin.GetConnectionParameter("Version"));
        }

        [Fact]
        public void LoginChecksEachFieldThenIsRefusedWithoutLicence()
        {
            MapDataConnectPlugin plugin = Start();
            Find<TabControl>(plugin, "tabControlConnections").SelectedIndex = 1;
            // Clearing here leaves only the edits below in changed.
            changed.Clear();
            Find<TextBox>(plugin, "txtServerName").Text = "gis01";
            Find<TextBox>(plugin, "txtInstanceName").Text = "5151";

            // WithDialogs collects the messages shown during the click; with no login name, login
            // stops at the user name check.
            List<string> messages = OracleWorkspace.WithDialogs(() => DataConnectPalette.Raise(plugin, "btnLogin_Click"));
            Assert.Equal(new[] { "Error: The user name is not valid." }, messages);
            // Only the server edit raised a change; the instance edit raised none.
            Assert.Equal(new[] { "SDE Server" }, changed);

            Find<TextBox>(plugin, "txtLoginName").Text = "sde";
            Find<TextBox>(plugin, "txtPassword").Text = "secret";
            // With user name and password set, the field checks pass and the provider refuses the
            // connection for want of a licence.
            messages = OracleWorkspace.WithDialogs(() => DataConnectPalette.Raise(plugin, "btnLogin_Click"));

            Assert.Equal(new[] { "Error: No licence is available for the provider OSGeo.ArcGIS.3.7." }, messages);
            ComboBox versions = Find<ComboBox>(plugin, "cbVersion");
            // A refused login leaves the version list empty and disabled, so the parameters stay
            // invalid.
            Assert.Empty(versions.Items);
            Assert.False(versions.Enabled);
            Assert.False(plugin.ConnectionParametersValid);
        }

        [Fact]
        public void InitializeNeedsAHostAndAProviderName()
        {
            // Built directly, not through the palette, so it has no host yet.
            var plugin = new MapDataConnectPlugin();
            Assert.Equal("The plug-in is not attached to a host.", Assert.Throws<InvalidOperationException>(() => plugin.Initialize(ArcGis)).Message);

            // Once attached, the host check passes and the empty provider name is what gets
            // rejected.
            plugin.Attach(new Host());
            Assert.Throws<ArgumentException>(() => plugin.Initialize(""));
        }
    }
}
