/*
 * Gives the assembly's localized texts for model enabling failures and schema progress messages,
 * each property looking up its key through one shared resource manager in the culture Culture
 * holds.
 */
using System.Globalization;
using System.Resources;

namespace Autodesk.Map.IM.ModelEnabling.Properties
{
    /// <summary>The texts of the part, read from Resources.resx.</summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            // Made on first read and reused after; the base name must match the name of the
            // embedded resources.
            get { return resourceManager ?? (resourceManager = new ResourceManager("Autodesk.Map.IM.ModelEnabling.Properties.Resources", typeof(Resources).Assembly)); }
        }

        /// <summary>
        /// Null means each lookup uses the calling thread's current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string ExceptionModelEnablerInitializationFailedDetailled => ResourceManager.GetString("ExceptionModelEnablerInitializationFailedDetailled", Culture);

        internal static string ExceptionModelEnablerInitializationFailedSimple => ResourceManager.GetString("ExceptionModelEnablerInitializationFailedSimple", Culture);

        internal static string ProgressIndicatorCreatingSchemaClassesMessage => ResourceManager.GetString("ProgressIndicatorCreatingSchemaClassesMessage", Culture);

        internal static string ProgressIndicatorCreatingSchemaRelationsMessage => ResourceManager.GetString("ProgressIndicatorCreatingSchemaRelationsMessage", Culture);
    }
}
