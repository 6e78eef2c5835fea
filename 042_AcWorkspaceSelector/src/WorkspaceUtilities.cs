namespace AcWorkspaceSelector
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Customization;
    using Autodesk.AutoCAD.DatabaseServices;
    using Microsoft.Win32;
    using System;
    using System.Runtime.InteropServices;

    using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    /// <summary>
    /// Used to read and write workspace properties and configurations.
    /// </summary>
    public static class WorkspaceUtilities
    {
        private const string CURRENTWORKSPACEVARIABLENAME = "WSCURRENT";
        private const string SHOWWELCOMESCREENVARIABLENAME = "LaunchNFWWS";
        private const string DEFAULTWORKSPACEVARIABLENAME = "DefaultWorkspace";
        private const string LOADEDCUIXFILENAMEVARIABLENAME = "MENUNAME";
        private const string CUIXFILEEXTENSION = ".cuix";

        /// <summary>
        /// Gets a value indicating whether industry model workapce is selected
        /// </summary>
        public static bool IndustryModelWorkspaceIsSelected
        {
            get
            {
                // Compared case-insensitively with the resource name, so casing differences in
                // WSCURRENT still match.
                return string.Equals(CurrentWorkspaceName, Properties.Resources.MaintenanceWorkspaceName, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets a value indicating whether current workspace has Ribbon visible
        /// </summary>
        public static bool CurrentWorkspaceHasRibbonVisible
        {
            get
            {
                var workspaceName = CurrentWorkspaceName;
                foreach (Workspace w in MainCustomizationSection.Workspaces)
                {
                    // Workspaces are matched case-insensitively against WSCURRENT, and the scan
                    // goes on past a matching workspace that has no dockable windows.
                    if (!w.Name.Equals(workspaceName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    if (w.DockableWindows == null)
                    {
                        continue;
                    }

                    foreach (WorkspaceDockableWindow d in w.DockableWindows)
                    {
                        if (d.ClassName == null)
                        {
                            continue;
                        }

                        // A workspace's display state is decided by the first dockable window
                        // whose class id equals this value, compared case-insensitively; later
                        // windows are not checked.
                        if (d.ClassName.Equals("{B1AC3ED0-9573-4569-A97A-D9CAE382F5D2}", StringComparison.OrdinalIgnoreCase))
                        {
                            // True only when the Display flags include Yes; any other combination
                            // counts as hidden.
                            return d.Display.HasFlag(Autodesk.AutoCAD.Customization.YesNoIgnoreToggle.Yes);
                        }
                    }
                }
                // Reached when no workspace matches, or none of the matches has the window above.
                return false;
            }
        }

        /// <summary>
        /// Gets the name of the current workspace.
        /// </summary>
        /// <value>
        /// The name of the current workspace.
        /// </value>
        internal static string CurrentWorkspaceName
        {
            get
            {
                return (string)Application.GetSystemVariable(CURRENTWORKSPACEVARIABLENAME);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the welcome screen should be shown.
        /// </summary>
        /// <returns><c>true</c> if the welcome screen should be shown; otherwise, <c>false</c>.</returns>
        internal static bool GetShowWelcomeScreen()
        {
            bool showWelcomeScreen = false;

            string configRootKey = HostApplicationServices.Current.UserRegistryProductRootKey;

            RegistryKey key = Registry.CurrentUser.OpenSubKey(configRootKey);
            if (key != null)
            {
                object val = key.GetValue(SHOWWELCOMESCREENVARIABLENAME);
                if (val != null)
                {
                    int showWelcomeScreenRegVal = Convert.ToInt32(val);

                    // The stored value is read inverted: only 0 means show. A missing key, a
                    // missing value or any nonzero value gives false.
                    if (showWelcomeScreenRegVal == 0)
                    {
                        showWelcomeScreen = true;
                    }
                }
            }

            return showWelcomeScreen;
        }

        /// <summary>
        /// Writes the default workspace to registry to the user profile.
        /// </summary>
        /// <param name="workspaceName">The workspace name.</param>
        internal static void WriteDefaultWorkspaceToRegistry(string workspaceName)
        {
            try
            {
                IConfigurationSection config = CurrentUserProfile;
                // A null profile or a COM failure leaves nothing written, and the caller gets no
                // signal either way.
                config?.WriteProperty(DEFAULTWORKSPACEVARIABLENAME, workspaceName);
            }
            catch (COMException)
            {
            }
        }

        /// <summary>
        /// Writes the default workspace to CUIx to CUIx.
        /// </summary>
        /// <param name="workspaceName">The workspace name.</param>
        internal static void WriteDefaultWorkspaceToCuix(string workspaceName)
        {
            // Each read of MainCustomizationSection builds a new section, so it is captured once
            // here; the default must be set and saved on the same instance.
            var customizationSection = MainCustomizationSection;
            foreach (Workspace w in customizationSection.Workspaces)
            {
                if (w.Name != null && w.Name.Equals(workspaceName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only the first workspace with a matching name becomes the default, and the
                    // file is saved only then; no match leaves the file untouched.
                    customizationSection.Workspaces.SetDefaultWorkspace(w.ElementID);
                    customizationSection.Save();
                    break;
                }
            }
        }

        /// <summary>
        /// Reads the default workspace from registry.
        /// </summary>
        /// <returns>The workspace name.</returns>
        internal static string ReadDefaultWorkspaceFromRegistry()
        {
            string workspaceName = string.Empty;

            try
            {
                IConfigurationSection config = CurrentUserProfile;
                if (config != null)
                {
                    // Empty string is the fallback when the property is absent.
                    workspaceName = config.ReadProperty(DEFAULTWORKSPACEVARIABLENAME, string.Empty).ToString();
                }
            }
            catch (COMException)
            {
            }

            return workspaceName;
        }

        /// <summary>
        /// Reads the default workspace from cuix.
        /// </summary>
        /// <returns>The workspace name.</returns>
        internal static string ReadDefaultWorkspaceFromCuix()
        {
            foreach (Workspace w in MainCustomizationSection.Workspaces)
            {
                // The first workspace flagged as default wins; with none flagged the result is an
                // empty string.
                if (w.DefaultWorkspace)
                {
                    return w.Name;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Determines whether the default workspace is set.
        /// </summary>
        /// <returns><c>true</c> if the default workspace is set; otherwise, <c>false</c>.</returns>
        internal static bool IsDefaultWorkspaceSet()
        {
            // Only the user profile is consulted, not the customization file; a failed read counts
            // as not set.
            return !string.IsNullOrEmpty(ReadDefaultWorkspaceFromRegistry());
        }

        /// <summary>
        /// Shows help.
        /// </summary>
        /// <param name="topic">The help topic ID.</param>
        internal static void ShowHelp(string topic)
        {
            var helpFile = Autodesk.Gis.Map.Shared.AcMapSharedUtils.UserSpecifiedHelpFile;
            Autodesk.AutoCAD.ApplicationServices.Application.InvokeHelp(helpFile, topic);
        }

        /// <summary>
        /// Gets the main customization section.
        /// </summary>
        /// <value>
        /// The main customization section.
        /// </value>
        private static CustomizationSection MainCustomizationSection
        {
            get
            {
                var mainCuix = (string)Application.GetSystemVariable(LOADEDCUIXFILENAMEVARIABLENAME);
                if (!string.IsNullOrEmpty(mainCuix))
                {
                    try
                    {
                        // MENUNAME holds the file name without extension, so "acad" opens
                        // "acad.cuix". A missing or unopenable file falls through to the process
                        // section below.
                        return new CustomizationSection(mainCuix + CUIXFILEEXTENSION);
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                    }
                    catch (FileOpenException)
                    {
                    }
                }

                // try getting the process section
                return new CustomizationSection();
            }
        }

        /// <summary>
        /// Gets the current user's Autodesk.AutoCAD.ApplicationServices.IConfigurationSection.
        ///
        /// This value is the 'General' profile name in AutoCAD shipped as part of
        /// %appdata%\Roaming\Autodesk\AutoCAD 20XX\R20.X\XXX\UserDataCache\Profiles\XML
        /// </summary>
        private static IConfigurationSection CurrentUserProfile
        {
            get
            {
                try
                {
                    var acUCM = Application.UserConfigurationManager;
                    // A COM failure here yields null, which every caller checks before use.
                    var config = acUCM.OpenCurrentProfile();
                    return config;
                }
                catch (COMException)
                {
                }

                return null;
            }
        }
    }
}
