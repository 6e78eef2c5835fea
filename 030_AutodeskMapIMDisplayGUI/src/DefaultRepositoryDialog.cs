/*
 * Lets the user pick another folder as the default display model repository. ShowDialog fetches
 * the settings and graphics generator services and opens a folder browser at the current
 * repository path. If the user confirms a warning, it writes the chosen folder into both the
 * settings and the generator's repository. RepositoryChanged records whether that last step ran,
 * so a caller checks it after each call.
 */
namespace Autodesk.Map.IM.Display.GUI
{
    using System;
    using System.IO;
    using System.Windows;

    using Autodesk.Map.IM.Display.GraphicsGeneration;
    using Autodesk.Map.IM.Display.Settings;
    using GUIResources = Autodesk.Map.IM.Display.GUI.Properties.Resources;
    using Application = Autodesk.Map.IM.Forms.Application;

    /// <summary>
    /// Chooses another folder as the default display model repository: after a warning that edits
    /// are dropped, the folder goes into the settings and the graphics generator's repository.
    /// </summary>
    public class DefaultRepositoryDialog
    {
        /// <summary>
        /// Supplies the service lookups; the constructor refuses null, so ShowDialog can use it
        /// without a check.
        /// </summary>
        private readonly Application application;

        public DefaultRepositoryDialog(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            this.application = application;
        }

        /// <summary>Whether the last ShowDialog changed the repository.</summary>
        public bool RepositoryChanged { get; private set; }

        public void ShowDialog()
        {
            // Reset first, so a cancelled call, or one that throws, reports false rather than the
            // previous call's result.
            this.RepositoryChanged = false;
            ISettings settings = this.application.Services.GetService<ISettings>();
            IGraphicsGenerator graphicsGenerator = this.application.Services.GetService<IGraphicsGenerator>();
            // Both services are needed; if either is missing the method throws before any dialog
            // is shown.
            if (ReferenceEquals(null, settings) || ReferenceEquals(null, graphicsGenerator))
            {
                throw new InvalidOperationException("ISettings and the graphics generator must be registered.");
            }

            using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = settings.RepositoryPath })
            {
                // Cancelling, or choosing the current folder again, ends the call with nothing
                // changed. The comparison ignores case, so "C:\Repo" against "c:\repo" counts as
                // the same folder.
                if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK
                    || string.Equals(folderDialog.SelectedPath, settings.RepositoryPath, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // Any answer other than Yes leaves both the settings and the generator untouched.
                if (MessageBox.Show(GUIResources.ChangeRepositoryWarningMessage, GUIResources.DisplayModelTitle,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    return;
                }

                // The settings are written first and the generator second; RepositoryChanged
                // becomes true only after both assignments have run.
                settings.RepositoryPath = folderDialog.SelectedPath;
                graphicsGenerator.DisplayModelRepository.RepositoryDirectory = new DirectoryInfo(folderDialog.SelectedPath);
                this.RepositoryChanged = true;
            }
        }
    }
}
