/*
 * Runs the workspace selector plug-in through the host. Each test gets a fresh .cuix in a
 * temporary folder that MENUNAME points at, plus the host's current profile. The constructor
 * resets the state every test reads: the current and default workspace, the waypoint log, and a
 * file with two workspaces. In that file Planning and Analysis is the default with its ribbon
 * shown, and Maintenance has its ribbon hidden. Private members are reached by reflection through
 * Call and Utility, commands and idle processing through Run, and recorded switches through
 * SwitchWaypoints.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Text;
using System.Threading;
using AcWorkspaceSelector;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Gis.Map.Shared;
using Autodesk.Internal.InfoCenter;
using Autodesk.Windows;
using Microsoft.Win32;
using Xunit;
using Host = CadHost.Host;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.WorkspaceSelection
{
    /// <summary>
    /// The workspace selector as the host runs it: Initialize/Terminate, its commands, the public calls of the loader,
    /// over a customization file (MENUNAME) written per test and the host's in-memory profile.
    /// </summary>
    public class WorkspaceSelectorTests : IDisposable
    {
        /// <summary>
        /// Class name of the ribbon dockable window. WriteCuix writes it on every workspace that
        /// has a ribbon Display value, and the ribbon test also writes it in lower case.
        /// </summary>
        private const string Ribbon = "{B1AC3ED0-9573-4569-A97A-D9CAE382F5D2}";
        /// <summary>
        /// The folder name is unique per instance, and xUnit makes one instance per test, so no two
        /// tests share a .cuix. Dispose deletes the folder with everything inside it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ws042-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The profile outlives the instance, so the constructor rewrites DefaultWorkspace before
        /// every test.
        /// </summary>
        private readonly IConfigurationSection profile = Application.UserConfigurationManager.OpenCurrentProfile();

        public WorkspaceSelectorTests()
        {
            Directory.CreateDirectory(folder);
            // MENUNAME holds the path without an extension, and the code under test reads
            // main.cuix beside it, which is the file CuixFile names.
            CoreApplication.SetSystemVariable("MENUNAME", Path.Combine(folder, "main"));
            CoreApplication.SetSystemVariable("WSCURRENT", "Planning and Analysis");
            profile.WriteProperty("DefaultWorkspace", "Planning and Analysis");
            // Drops waypoints left by earlier tests, so SwitchWaypoints sees only this test's
            // switches.
            WrapperWP.Reached.Clear();
            WriteCuix(("Planning and Analysis", true, "Yes"), ("Maintenance", false, "No"));
        }

        public void Dispose() => Directory.Delete(folder, true);

        private string CuixFile => Path.Combine(folder, "main.cuix");

        /// <summary>
        /// Replaces the whole file, one Workspace element per tuple. For example, ("Maintenance",
        /// false, "No") gives ElementID "ID_Maintenance", Default "false" and one ribbon window
        /// with Display No. A null RibbonDisplay leaves that workspace with no window at all. Names
        /// are inserted unescaped, so they must not hold quotes or angle brackets.
        /// </summary>
        private void WriteCuix(params (string Name, bool Default, string RibbonDisplay)[] workspaces)
        {
            File.WriteAllText(CuixFile, "<CustomizationSection>" + string.Concat(workspaces.Select(w =>
                $"<Workspace Name=\"{w.Name}\" ElementID=\"ID_{w.Name.Replace(' ', '_')}\" Default=\"{w.Default.ToString().ToLowerInvariant()}\">" +
                (w.RibbonDisplay == null ? "" : $"<DockableWindow ClassName=\"{Ribbon}\" Display=\"{w.RibbonDisplay}\" />") +
                "</Workspace>")) + "</CustomizationSection>");
        }

        /// <summary>
        /// Matches public and non-public, static and instance methods by name but invokes with a
        /// null target, so only static methods work. A missing name fails with
        /// NullReferenceException and an overloaded one with AmbiguousMatchException.
        /// </summary>
        private static object Call(Type type, string name, params object[] args)
        {
            return type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
                .Invoke(null, args);
        }

        private static object Utility(string name, params object[] args) => Call(typeof(WorkspaceUtilities), name, args);

        /// <summary>
        /// Feeds the input to the host as command lines and returns what the host printed
        /// meanwhile. Even an empty input lets the host reach its idle processing, which the
        /// default-workspace test relies on. Host.Out is pointed back at the console afterwards.
        /// </summary>
        private static string Run(string input)
        {
            var output = new StringWriter();
            Host.Out = output;
            Host.Run(new StringReader(input));
            Host.Out = Console.Out;
            return output.ToString();
        }

        /// <summary>
        /// Private static flag of the selector. The waypoint test sets it to act as if the plug-in
        /// itself changed WSCURRENT, then reads it back to see it was consumed.
        /// </summary>
        private static readonly FieldInfo IgnoreOnce = typeof(WorkspaceSelector).GetField("ignoreSysvarChangedEventsOnce", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Takes every state named Map.Workspace.Switch and renders its attributes joined by
        /// '&gt;'. Each attribute name is cut to the part after its last dot, so a.b.NameTo with
        /// value 2D becomes NameTo=2D. A name without a dot stays whole, because LastIndexOf gives
        /// -1.
        /// </summary>
        private static string[] SwitchWaypoints() => WrapperWP.Reached.SelectMany(w => w.States).Where(s => s.Name == "Map.Workspace.Switch")
            .Select(s => string.Join(">", s.Attributes.Select(a => a.Name.Substring(a.Name.LastIndexOf('.') + 1) + "=" + a.Value))).ToArray();

        [Fact]
        public void InitializeDropsTheNewFeaturesHelpLocationOnly()
        {
            var locations = new Autodesk.AutoCAD.AcInfoCenterConn.InfoCenterManager().PaletteManager.Configuration.SearchLocationCollection;
            // Clearing first leaves exactly these three URLs, so the assertion shows which one
            // Initialize removed and that the others keep their order.
            locations.Clear();
            foreach (string url in new[] { @"Help\Other", @"help\nfw", @"Help\NFW" }) locations.Add(new ConfigurationUnit { Url = url });
            var selector = new WorkspaceSelector();
            selector.Initialize();
            selector.Terminate();
            // The first match (any case) goes, the second and the others stay.
            Assert.Equal(new[] { @"Help\Other", @"Help\NFW" }, locations.Select(u => u.Url));
        }

        [Fact]
        public void InitializeResolvesAssembliesFromTheCultureFolderBesideThePluginFolder()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            string plugInFolder = Path.GetDirectoryName(typeof(WorkspaceSelector).Assembly.Location);
            // A de-DE folder beside the plug-in's folder, named to match the UI culture set below.
            string localized = Path.Combine(Directory.GetParent(plugInFolder).FullName, "de-DE");
            Directory.CreateDirectory(localized);
            var probe = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Ws042Probe"), AssemblyBuilderAccess.Save, localized);
            probe.DefineDynamicModule("Ws042Probe", "Ws042Probe.dll");
            probe.Save("Ws042Probe.dll");
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                var resolve = typeof(WorkspaceSelector).GetMethod("ResolveAssembly", BindingFlags.NonPublic | BindingFlags.Instance);
                // The name before the comma is the file the resolver finds in the culture folder;
                // the sender is passed as null.
                var found = (Assembly)resolve.Invoke(new WorkspaceSelector(), new object[] { null, new ResolveEventArgs("Ws042Probe, Version=1.0.0.0, Culture=de-DE") });
                Assert.Equal("Ws042Probe", found.GetName().Name);
                // A name without a comma and a file that is not there both give no assembly.
                Assert.Null(resolve.Invoke(new WorkspaceSelector(), new object[] { null, new ResolveEventArgs("Ws042Probe") }));
                Assert.Null(resolve.Invoke(new WorkspaceSelector(), new object[] { null, new ResolveEventArgs("Absent, Version=1.0.0.0") }));
            }
            finally
            {
                // Restores the culture and removes the probe, deleting the folder only when it is
                // empty so that an existing de-DE folder survives.
                Thread.CurrentThread.CurrentUICulture = culture;
                File.Delete(Path.Combine(localized, "Ws042Probe.dll"));
                if (!Directory.EnumerateFileSystemEntries(localized).Any()) Directory.Delete(localized);
            }
        }

        [Fact]
        public void ChoosingADefaultWorkspaceWritesProfileAndCuixAndSwitchesOnTheNextIdle()
        {
            // The preselection comes from the .cuix default.
            Assert.Equal("Planning and Analysis", Utility("ReadDefaultWorkspaceFromCuix"));

            // Written in lower case: the profile keeps the text as given, while the .cuix default
            // goes to the workspace matching it ignoring case and reads back with that workspace's
            // spelling.
            Utility("WriteDefaultWorkspaceToRegistry", "maintenance");
            Utility("WriteDefaultWorkspaceToCuix", "maintenance");
            // Only queues the switch; WSCURRENT stays unchanged until the next idle, which the
            // empty Run below provides.
            Call(typeof(WorkspaceSelector), "SetCurrentWorkspaceOnIdle", "Maintenance");

            Assert.Equal("maintenance", profile.ReadProperty("DefaultWorkspace", null));
            Assert.Equal("Maintenance", Utility("ReadDefaultWorkspaceFromCuix"));
            Assert.Equal("Planning and Analysis", CurrentWorkspace());
            Run(string.Empty);
            Assert.Equal("Maintenance", CurrentWorkspace());

            // The idle handler runs once: a later switch stays.
            CoreApplication.SetSystemVariable("WSCURRENT", "Planning and Analysis");
            // A second idle must not reapply Maintenance, so the handler has removed itself after
            // its first run.
            Run(string.Empty);
            Assert.Equal("Planning and Analysis", CurrentWorkspace());
        }

        private static string CurrentWorkspace() => (string)CoreApplication.GetSystemVariable("WSCURRENT");

        [Fact]
        public void CuixDefaultIsSetOnlyOnAMatchAndReadAsEmptyWithoutOne()
        {
            string before = File.ReadAllText(CuixFile);
            Utility("WriteDefaultWorkspaceToCuix", "No such workspace");
            Assert.Equal(before, File.ReadAllText(CuixFile));

            WriteCuix(("Planning and Analysis", false, "Yes"));
            Assert.Equal(string.Empty, Utility("ReadDefaultWorkspaceFromCuix"));

            // Without the file the process section is read, which holds no workspace.
            CoreApplication.SetSystemVariable("MENUNAME", Path.Combine(folder, "absent"));
            Assert.Equal(string.Empty, Utility("ReadDefaultWorkspaceFromCuix"));
        }

        [Fact]
        public void WelcomeScreenShowsOnlyWhenLaunchFlagIsZeroAndDefaultIsUnset()
        {
            string key = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.Current.UserRegistryProductRootKey;
            using (RegistryKey product = Registry.CurrentUser.CreateSubKey(key))
            {
                try
                {
                    // The value lives in the real current-user registry under the product root
                    // key. It is removed before the test, to cover the missing case, and again in
                    // finally.
                    product.DeleteValue("LaunchNFWWS", false);
                    Assert.False((bool)Utility("GetShowWelcomeScreen"));
                    product.SetValue("LaunchNFWWS", 1);
                    Assert.False((bool)Utility("GetShowWelcomeScreen"));
                    product.SetValue("LaunchNFWWS", 0);
                    // Only a flag of exactly 0 turns the screen on; a missing value and 1 both
                    // give false.
                    Assert.True((bool)Utility("GetShowWelcomeScreen"));
                }
                finally
                {
                    product.DeleteValue("LaunchNFWWS", false);
                }
            }

            // True here because the constructor wrote Planning and Analysis; an empty string
            // counts as unset.
            Assert.True((bool)Utility("IsDefaultWorkspaceSet"));
            profile.WriteProperty("DefaultWorkspace", string.Empty);
            Assert.False((bool)Utility("IsDefaultWorkspaceSet"));
        }

        [Fact]
        public void SwitchPromptCommandUnhidesTheWorkspaceDialogAndSaysSo()
        {
            if (CoreApplication.DocumentManager.MdiActiveDocument == null) CoreApplication.DocumentManager.Add(null);
            TaskDialog.HideableDialogSettingsDictionary["WorkspaceSwitchNotification"] = 1;
            TaskDialog.HideableDialogSettingsDictionary["OtherDialog"] = 1;
            var output = new StringWriter();
            Host.Out = output;
            WorkspaceSelector.ResetWorkspaceSwitchPromptDontShowMeAgainFlag();
            // Nothing hidden: nothing to say.
            WorkspaceSelector.ResetWorkspaceSwitchPromptDontShowMeAgainFlag();
            Host.Out = Console.Out;

            Assert.False(TaskDialog.HideableDialogSettingsDictionary.ContainsKey("WorkspaceSwitchNotification"));
            Assert.True(TaskDialog.HideableDialogSettingsDictionary.ContainsKey("OtherDialog"));
            // One line only: the first call removed the entry and printed, and the second found
            // nothing to remove.
            Assert.Equal("The workspace switch prompt has been re-enabled.\n", output.ToString());
        }

        [Fact]
        public void BalloonIsOfferedOutsideTheMaintenanceWorkspaceWithFragmentsThatSwitchToIt()
        {
            Assert.False(WorkspaceUtilities.IndustryModelWorkspaceIsSelected);
            CoreApplication.SetSystemVariable("WSCURRENT", "MAINTENANCE");
            Assert.True(WorkspaceUtilities.IndustryModelWorkspaceIsSelected);

            // Each fragment's button carries a resource key whose text is the maintenance workspace.
            var assembly = typeof(WorkspaceSelector).Assembly;
            var manager = new ResourceManager("AcWorkspaceSelector.Properties.Resources", assembly);
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("AcWorkspaceSelector.g.resources")))
            {
                foreach (string fragment in new[] { "switchtomaintenanceembedded", "switchtomaintenanceenterprise" })
                {
                    // The BAML bytes are decoded as UTF-8 only to search for substrings, so both
                    // the Tag property and the resource key must appear as text in them.
                    reader.GetResourceData("balloonxamlfragments/" + fragment + ".baml", out _, out byte[] baml);
                    Assert.Contains("Tag", Encoding.UTF8.GetString(baml));
                    Assert.Contains("MaintenanceWorkspaceName", Encoding.UTF8.GetString(baml));
                }
            }
            Assert.Equal("MAINTENANCE", manager.GetString("MaintenanceWorkspaceName"), ignoreCase: true);
        }

        [Fact]
        public void RibbonVisibilityFollowsTheFirstRibbonWindowOfTheCurrentWorkspace()
        {
            WriteCuix(("Planning and Analysis", true, "Yes"), ("Maintenance", false, "No"), ("Bare", false, null));
            Assert.True(WorkspaceUtilities.CurrentWorkspaceHasRibbonVisible);
            CoreApplication.SetSystemVariable("WSCURRENT", "MAINTENANCE");
            Assert.False(WorkspaceUtilities.CurrentWorkspaceHasRibbonVisible);
            CoreApplication.SetSystemVariable("WSCURRENT", "Bare");
            Assert.False(WorkspaceUtilities.CurrentWorkspaceHasRibbonVisible);

            // Two ribbon windows in Bare. The first has its class name in lower case and Display
            // "Yes, Toggle", and it decides; the later No is ignored. So the class match ignores
            // case, and a Display with more than Yes still counts as shown.
            File.WriteAllText(CuixFile, $"<CustomizationSection><Workspace Name=\"Bare\" ElementID=\"B\"><DockableWindow ClassName=\"{Ribbon.ToLowerInvariant()}\" Display=\"Yes, Toggle\" />" +
                $"<DockableWindow ClassName=\"{Ribbon}\" Display=\"No\" /></Workspace></CustomizationSection>");
            Assert.True(WorkspaceUtilities.CurrentWorkspaceHasRibbonVisible);
        }

        [Fact]
        public void TerminateCopiesTheCuixDefaultToTheProfileUnlessThereIsNone()
        {
            profile.WriteProperty("DefaultWorkspace", "Old");
            var selector = new WorkspaceSelector();
            selector.Initialize();
            // Changed after Initialize, so the copy reflects the file as it is at Terminate.
            WriteCuix(("Planning and Analysis", false, "Yes"), ("Maintenance", true, "No"));
            selector.Terminate();
            Assert.Equal("Maintenance", profile.ReadProperty("DefaultWorkspace", null));

            selector.Initialize();
            WriteCuix(("Planning and Analysis", false, "Yes"));
            selector.Terminate();
            Assert.Equal("Maintenance", profile.ReadProperty("DefaultWorkspace", null));
        }

        [Fact]
        public void WorkspaceChangeRecordsOneSwitchWaypointUnlessThePluginSetIt()
        {
            var selector = new WorkspaceSelector();
            // Terminate in finally stops this selector from recording waypoints into later tests.
            selector.Initialize();
            try
            {
                Run("WSCURRENT\nMaintenance\n");
                Assert.Equal(new[] { "NameTo=Maintenance" }, SwitchWaypoints());

                // As after the chooser or the balloon: that one change is skipped, the next one counts.
                IgnoreOnce.SetValue(null, true);
                // The flag swallows the change to Planning and Analysis; the following change to
                // 2D is recorded.
                Run("WSCURRENT\nPlanning and Analysis\nWSCURRENT\n2D\n");
                Assert.Equal(new[] { "NameTo=Maintenance", "NameTo=2D" }, SwitchWaypoints());
                Assert.False((bool)IgnoreOnce.GetValue(null));
            }
            finally
            {
                selector.Terminate();
            }
        }
    }
}
