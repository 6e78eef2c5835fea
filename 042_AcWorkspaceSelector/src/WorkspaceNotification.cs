/*
 * Shows an info-center balloon that proposes a switch to one of two maintenance workspaces, and
 * performs that switch on request. The balloon content comes from two compiled XAML resources,
 * loaded lazily into static fields the first time either is needed and reused afterwards. No
 * balloon is shown while an industry-model workspace is selected. SwitchToWorkspace turns a
 * resource key into a workspace name, makes that workspace current and records the change as a
 * waypoint.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Resources;
using Autodesk.AutoCAD.AcInfoCenterConn;
using AcWorkspaceSelector.Properties;

namespace AcWorkspaceSelector
{
    public static class WorkspaceNotification
    {
        public enum ProposedWorkspace
        {
            /// <summary>
            /// Values start at 1, so neither member equals the enum default of 0. Any other value
            /// matches no case in the switch below and shows nothing.
            /// </summary>
            MaintenanceEmbedded = 1,
            MaintenanceEnterprise,
        };

        /// <summary>
        /// The balloon is shown under this key. The MAPWSPACESWITCHON command removes the same key
        /// from the hideable-dialog settings.
        /// </summary>
        internal const string WorkspaceSwitchDialogId = "WorkspaceSwitchNotification";
        /// <summary>
        /// Each cache stays null until its resource loads, and remains null if the resource stream
        /// is not found.
        /// </summary>
        private static UIElement maintenanceEmbeddedUiElement;
        private static UIElement maintenanceEnterpriseUiElement;

        public static void ShowWorkspaceNotificationBalloon(ProposedWorkspace workspace)
        {
            // Any exception from loading or showing is caught and discarded, so the caller never
            // sees a failure here.
            try
            {
                if (!CanShowWorkspaceNotificationBalloon())
                {
                    return;
                }

                switch (workspace)
                {
                    case ProposedWorkspace.MaintenanceEmbedded:
                        // LoadXamlFragments fills both caches in one call, so whichever case runs
                        // first also prepares the other.
                        if (maintenanceEmbeddedUiElement == null)
                        {
                            LoadXamlFragments();
                        }
                        ShowInfoCenterBalloon(maintenanceEmbeddedUiElement);
                        break;

                    case ProposedWorkspace.MaintenanceEnterprise:
                        if (maintenanceEnterpriseUiElement == null)
                        {
                            LoadXamlFragments();
                        }
                        ShowInfoCenterBalloon(maintenanceEnterpriseUiElement);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        internal static void SwitchToWorkspace(string resourceTag)
        {
            // resourceTag is a resource key, not a workspace name. The name is looked up in the
            // resources, and an unknown key yields null, in which case nothing happens.
            var proposedWorkspace = Properties.Resources.ResourceManager.GetString(resourceTag);
            var currentWorkspace = WorkspaceUtilities.CurrentWorkspaceName;

            // The comparison ignores case, so asking for the workspace that is already current
            // switches nothing and records no waypoint.
            if (!string.IsNullOrEmpty(proposedWorkspace) && !proposedWorkspace.Equals(currentWorkspace, StringComparison.InvariantCultureIgnoreCase))
            {
                Autodesk.AutoCAD.ApplicationServices.Application.SetCurrentWorkspace(proposedWorkspace);

                // currentWorkspace was read before the switch, so it still holds the previous name
                // and becomes the waypoint's origin.
                WorkspaceSelectorWp workspaceSelectorWp = new WorkspaceSelectorWp();
                workspaceSelectorWp.SetSwitchWorkspaceWp(currentWorkspace, proposedWorkspace);
                workspaceSelectorWp.WpReached();
            }
        }

        private static bool CanShowWorkspaceNotificationBalloon()
        {
            return !WorkspaceUtilities.IndustryModelWorkspaceIsSelected;
        }

        private static void ShowInfoCenterBalloon(UIElement xamlFragment)
        {
            var infoCenterManager = new InfoCenterManager();
            // Balloons are forced on, with a display period of 10, for this one call only. The
            // user's settings are restored afterwards, so this balloon appears even when balloons
            // are disabled, and the setting itself does not change for later balloons.
            bool originalIsEnabledShowBalloon = infoCenterManager.PaletteManager.Configuration.IsEnabledBalloon;
            infoCenterManager.PaletteManager.Configuration.IsEnabledBalloon = true;
            int orinialBalloonPeriod = infoCenterManager.PaletteManager.Configuration.BalloonDisplayPeriod;
            infoCenterManager.PaletteManager.Configuration.BalloonDisplayPeriod = 10;
            infoCenterManager.PaletteManager.ShowBalloon(
                WorkspaceNotification.WorkspaceSwitchDialogId,
                Properties.Resources.NotificationBalloonAppName,
                Properties.Resources.NotificationBalloonTitle,
                xamlFragment);
            infoCenterManager.PaletteManager.Configuration.IsEnabledBalloon = originalIsEnabledShowBalloon;
            infoCenterManager.PaletteManager.Configuration.BalloonDisplayPeriod = orinialBalloonPeriod;
        }

        private static void LoadXamlFragments()
        {
            // Each fragment loads only while its cache is null, so a repeated call retries only
            // the ones that did not load before.
            if (maintenanceEmbeddedUiElement == null)
            {
                // Create the Uri instance with the Url to your XAML file.
                var fragmentUri = new Uri(@"/AcWorkspaceSelector;component/BalloonXamlFragments/SwitchToMaintenanceEmbedded.xaml", UriKind.Relative);

                // Request the manifest information.
                StreamResourceInfo streamInfo = Application.GetResourceStream(fragmentUri);

                // Handle the scenario where the stream resource is lost.
                if (streamInfo != null)
                {
                    // Load the XAML into an element.
                    maintenanceEmbeddedUiElement = (UIElement)BamlReader.Load(streamInfo.Stream);
                }
            }

            if (maintenanceEnterpriseUiElement == null)
            {
                // Create the Uri instance with the Url to your XAML file.
                var fragmentUri = new Uri(@"/AcWorkspaceSelector;component/BalloonXamlFragments/SwitchToMaintenanceEnterprise.xaml", UriKind.Relative);

                // Request the manifest information.
                StreamResourceInfo streamInfo = Application.GetResourceStream(fragmentUri);

                // Handle the scenario where the stream resource is lost.
                if (streamInfo != null)
                {
                    // Load the XAML into an element.
                    maintenanceEnterpriseUiElement = (UIElement)BamlReader.Load(streamInfo.Stream);
                }
            }
        }

        private static class BamlReader
        {
            /// <summary>
            /// Turns a compiled (BAML) resource stream into an object. It calls XamlReader's
            /// non-public static LoadBaml through reflection with a fresh ParserContext, so the
            /// argument array must match that method's parameter order. If the method is not found,
            /// mi is null and Invoke throws, and the catch in ShowWorkspaceNotificationBalloon
            /// absorbs the exception.
            /// </summary>
            public static object Load(Stream stream)
            {
                ParserContext pc = new ParserContext();

                MethodInfo mi = typeof(XamlReader).GetMethod(
                                    "LoadBaml",
                                    BindingFlags.NonPublic | BindingFlags.Static);

                return mi.Invoke(null, new object[] { stream, pc, null, false });
            }
        }
    }
}
