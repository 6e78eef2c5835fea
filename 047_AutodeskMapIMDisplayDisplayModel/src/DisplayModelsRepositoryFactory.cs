using System;
using System.IO;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Resolves the repository folder, taking an explicit directory first and falling back to the
    /// settings path.
    /// </summary>
    public static class DisplayModelsRepositoryFactory
    {
        /// <summary>
        /// Client code should always use a version of Create which provides the app settings.
        /// </summary>
        [Obsolete("Use one of the Create(..) methods with settings instead.", true)]
        public static IDisplayModelRepository Create(DirectoryInfo repositoryDirectory)
        {
            // This overload is marked obsolete with error set to true, so new callers fail to
            // compile. It only serves existing binaries, which get the settings from the active
            // application's services.
            var app = Application.Active;
            if (ReferenceEquals(null, app))
            {
                throw new NotSupportedException("No active application found in obsolete call.");
            }
            var settings = app.Services.GetService<ISettings>();
            if (ReferenceEquals(null, settings))
            {
                throw new NotSupportedException("No ISettings service found in obsolete call.");
            }
            return Create(repositoryDirectory, settings);
        }

        /// <summary>
        /// Creates an IDisplayModelRepository using the repository folder location set in the settings/config.
        /// </summary>
        public static IDisplayModelRepository Create([NotNull] ISettings settings)
        {
            return Create(null, settings);
        }

        /// <summary>
        /// Creates an IDisplayModelRepository using the given repository folder location and settings.
        /// </summary>
        /// <param name="repositoryDirectory">The directory to use for the repository.  If set to null
        /// then the value from settings will be used instead.</param>
        /// <param name="settings">The app settings.</param>
        public static IDisplayModelRepository Create(
            [CanBeNull] DirectoryInfo repositoryDirectory, 
            [NotNull] ISettings settings)
        {
            // Settings is needed for both the fallback folder path and the repository itself.
            if (ReferenceEquals(null, settings))
            {
                throw new ArgumentNullException("settings");
            }
            // A null directory falls back to settings.RepositoryPath. A directory that is passed
            // in takes precedence even if it differs from the configured path.
            repositoryDirectory = repositoryDirectory ?? new DirectoryInfo(settings.RepositoryPath);
            return new DisplayModelRepository(repositoryDirectory, settings);
        }
    }
}
