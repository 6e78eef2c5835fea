/*
 * Extension application that runs at load. It offers the default-workspace dialog when no default
 * is stored, watches the WSCURRENT system variable to record workspace switches as waypoints,
 * removes one entry from the info-center search locations, and resolves localized assemblies. The
 * default workspace is kept in two stores, the registry and the CUIx file: the dialog prefers the
 * CUIx value, and Terminate copies that value back into the registry.
 * ignoreSysvarChangedEventsOnce is shared with WorkspaceNotificationButton, so a switch this code
 * has already recorded is not recorded again by the sysvar handler.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Controls;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.Gis.Map.Shared;
using Autodesk.Internal.InfoCenter;
using System.Collections.Generic;
using Autodesk.Windows;
using AcWorkspaceSelector.Properties;

namespace AcWorkspaceSelector
{
    public class WorkspaceSelector : IExtensionApplication
    {
        /// <summary>
        /// Kept so that Terminate can unhook the handler, and so the handler can read the
        /// variable's type and new value.
        /// </summary>
        private SystemVariable wsCurrentVariable;
        /// <summary>
        /// Passes the workspace name from SetCurrentWorkspaceOnIdle to the idle handler.
        /// </summary>
        private static string defaultWorkspaceName = string.Empty;
        /// <summary>
        /// Raised just before this code changes the workspace. The next string Value change on
        /// WSCURRENT clears the flag and is not recorded.
        /// </summary>
        internal static bool ignoreSysvarChangedEventsOnce;

        public void Initialize()
        {
            // Any exception during start-up is swallowed, and the steps after the one that threw
            // are not run.
            try
            {
                wsCurrentVariable = Application.UIBindings.SystemVariables["WSCURRENT"];
                wsCurrentVariable.PropertyChanged += new PropertyChangedEventHandler(OnWsCurrentSystemVariableChanged);

                // The dialog is offered at start-up only while no default is stored.
                // ShowWelcomeScreen also checks its own show flag.
                if (!WorkspaceUtilities.IsDefaultWorkspaceSet())
                {
                    ShowWelcomeScreen();
                }

                Autodesk.AutoCAD.AcInfoCenterConn.InfoCenterManager infoCenterManager = new Autodesk.AutoCAD.AcInfoCenterConn.InfoCenterManager();
                ConfigurationUnitCollection searchLocations = infoCenterManager.PaletteManager.Configuration.SearchLocationCollection;
                if (searchLocations != null && searchLocations.Count > 0)
                {
                    RemoveNewFeaturesWorkshopFromSearchLocations(searchLocations);
                }

                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);
            }
            catch (System.Exception)
            {
            }
        }

        private Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            // Looks one folder above this assembly's directory, in a subfolder named for the
            // product culture. For example, with LCID 1033 the folder is that parent folder plus
            // "en-US".
            var asmLocation = new FileInfo(Assembly.GetExecutingAssembly().Location);
            var resourceAssemblyFolder = asmLocation.Directory.Parent.FullName;
            if (!string.IsNullOrEmpty(resourceAssemblyFolder))
            {
                var lcid = SystemObjects.DynamicLinker.ProductLcid;
                var localizedFolder = new CultureInfo(lcid);
                var localizedAssemblyFolder = Path.Combine(resourceAssemblyFolder, localizedFolder.Name);
                // args.Name is a full display name such as "Foo.resources, Version=...,
                // Culture=...". Only the part before the first comma is kept, giving
                // "Foo.resources.dll". A name with no comma, or one that starts with a comma, is
                // not resolved.
                var nameEnd = args.Name.IndexOf(',');
                if (nameEnd > 0)
                {
                    var asmName = args.Name.Substring(0, nameEnd) + ".dll";
                    var asmPath = Path.Combine(localizedAssemblyFolder, asmName);
                    if (File.Exists(asmPath))
                    {
                        var asm = Assembly.LoadFrom(asmPath);
                        if (!object.ReferenceEquals(null, asm))
                        {
                            return asm;
                        }
                    }
                }
            }
            // Returning null leaves the assembly unresolved by this handler.
            return null;
        }

        public void Terminate()
        {
            // A new delegate instance still removes the handler, because delegates compare equal
            // by target and method.
            wsCurrentVariable.PropertyChanged -= new PropertyChangedEventHandler(OnWsCurrentSystemVariableChanged);

            // Copies the CUIx default into the registry at shutdown, so the registry matches
            // whatever the CUIx holds at the end of the session.
            string currentWorkspaceName = WorkspaceUtilities.ReadDefaultWorkspaceFromCuix();
            if (!string.IsNullOrEmpty(currentWorkspaceName))
            {
                WorkspaceUtilities.WriteDefaultWorkspaceToRegistry(currentWorkspaceName);
            }
        }

        [CommandMethod("MAPSELECTWSPACE", "MAPSELECTWSPACE", "MAPSELECTWSPACE_COMMAND_LOCAL", CommandFlags.Transparent)]
        public static void ShowWelcomeScreen()
        {
            try
            {
                // The start-up path and the MAPSELECTWSPACE command both obey this flag, so the
                // command shows nothing while the flag is off.
                if (WorkspaceUtilities.GetShowWelcomeScreen())
                {
                    DefaultWorkspaceSelector defaultWorkspaceSelector = new DefaultWorkspaceSelector();
                    // The CUIx value wins. The registry is read only when the CUIx has no default,
                    // and a name that matches no radio button leaves the dialog with nothing
                    // selected.
                    string currentWorkspaceName = WorkspaceUtilities.ReadDefaultWorkspaceFromCuix();
                    if (!string.IsNullOrEmpty(currentWorkspaceName))
                    {
                        defaultWorkspaceSelector.SelectedDefaultWorkspaceName = currentWorkspaceName;
                    }
                    else
                    {
                        currentWorkspaceName = WorkspaceUtilities.ReadDefaultWorkspaceFromRegistry();
                        if (!string.IsNullOrEmpty(currentWorkspaceName))
                        {
                            defaultWorkspaceSelector.SelectedDefaultWorkspaceName = currentWorkspaceName;
                        }
                    }

                    if (defaultWorkspaceSelector.ShowDialog() ?? false)
                    {
                        string selectedWorkspaceName = defaultWorkspaceSelector.SelectedDefaultWorkspaceName;
                        if (!string.IsNullOrEmpty(selectedWorkspaceName))
                        {
                            // This is the preset name from the CUIx or registry, not necessarily
                            // the workspace active right now. It serves as the switch origin.
                            string oldWorkspaceName = currentWorkspaceName;

                            WorkspaceUtilities.WriteDefaultWorkspaceToRegistry(selectedWorkspaceName);
                            WorkspaceUtilities.WriteDefaultWorkspaceToCuix(selectedWorkspaceName);

                            WorkspaceSelectorWp wp1 = new WorkspaceSelectorWp();
                            wp1.SetDefaultWorkspaceWp(selectedWorkspaceName);
                            wp1.WpReached();

                            // With no earlier name, only the default waypoint is recorded.
                            // Otherwise a switch waypoint follows, even when the old and new names
                            // are equal.
                            if (!string.IsNullOrEmpty(oldWorkspaceName))
                            {
                                WorkspaceSelectorWp wp2 = new WorkspaceSelectorWp();
                                wp2.SetSwitchWorkspaceWp(oldWorkspaceName, selectedWorkspaceName);
                                wp2.WpReached();
                            }

                            // This suppresses recording of the WSCURRENT change that the deferred
                            // switch will cause, because the waypoints above already describe it.
                            ignoreSysvarChangedEventsOnce = true;
                            // The switch is not made here; it waits for the host's next Idle
                            // event.
                            SetCurrentWorkspaceOnIdle(selectedWorkspaceName);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        [CommandMethod("MAPWSPACESWITCHON", "MAPWSPACESWITCHON", "MAPWSPACESWITCHON_COMMAND_LOCAL", CommandFlags.Transparent)]
        public static void ResetWorkspaceSwitchPromptDontShowMeAgainFlag()
        {
            try
            {
                // reset the Don't show me again flag on the workspace switch dialog
                Autodesk.Internal.Windows.HideableDialogSettingsDictionary hideableDialogSettings = TaskDialog.HideableDialogSettingsDictionary;
                // Removing the key clears the stored don't-show-again choice. The message is
                // printed only when there was an entry to remove.
                if (hideableDialogSettings.ContainsKey(WorkspaceNotification.WorkspaceSwitchDialogId))
                {
                    hideableDialogSettings.Remove(WorkspaceNotification.WorkspaceSwitchDialogId);
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(string.Format("{0}\n", Resources.MessageWorkspaceSwitchPromptEnabled));
                }
            }
            catch (System.Exception)
            {
            }
        }

        private static void SetCurrentWorkspaceOnIdle(string workspaceName)
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += OnAutoCadApplicationIdleOnce;
            defaultWorkspaceName = workspaceName;
        }

        private static void OnAutoCadApplicationIdleOnce(object sender, EventArgs e)
        {
            // The handler unsubscribes before switching, so it acts only on the first idle after
            // it was attached. It uses whatever defaultWorkspaceName holds at that moment.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= OnAutoCadApplicationIdleOnce;
            Autodesk.AutoCAD.ApplicationServices.Application.SetCurrentWorkspace(defaultWorkspaceName);
        }

        private void OnWsCurrentSystemVariableChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes of a string-typed variable count. Other property notifications
            // neither record anything nor consume the skip flag.
            if (wsCurrentVariable.ValueType.Equals(typeof(string)) && string.Equals(e.PropertyName, "Value"))
            {
                if (ignoreSysvarChangedEventsOnce)
                {
                    ignoreSysvarChangedEventsOnce = false;
                    return;
                }

                string currentWorkspace = wsCurrentVariable.Value as string;
                WorkspaceSelectorWp workspaceSelectorWp = new WorkspaceSelectorWp();
                // The previous name is not known here, so the origin is null and the waypoint gets
                // only the NameTo attribute.
                workspaceSelectorWp.SetSwitchWorkspaceWp(null, currentWorkspace);
                workspaceSelectorWp.WpReached();
            }
        }

        private static void RemoveNewFeaturesWorkshopFromSearchLocations(ConfigurationUnitCollection searchLocations)
        {
            ConfigurationUnit configurationUnit = null;
            // Takes the first unit whose Url equals Help\NFW, ignoring case, and skips units with
            // a null Url. Removal happens after the loop, so the collection is not modified while
            // it is being enumerated.
            foreach (ConfigurationUnit unit in searchLocations)
            {
                if (unit.Url != null && unit.Url.Equals(@"Help\NFW", StringComparison.InvariantCultureIgnoreCase))
                {
                    configurationUnit = unit;
                    break;
                }
            }

            if (configurationUnit != null)
            {
                ((ICollection<ConfigurationUnit>)searchLocations).Remove(configurationUnit);
            }
        }
    }
}
