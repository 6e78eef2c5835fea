// Strings of the ribbon items (read by the code and the XAML through x:Static, hence public).
namespace Autodesk.Map.IM.RibbonItems.Properties
{
    /// <summary>
    /// Typed access to the assembly's string table. Each property below looks its key up through
    /// ResourceManager on every read, so only the manager itself is kept, never a string.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Built on the first read of ResourceManager and then reused by every property.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Internal, so no other assembly can make an instance. Every member is static and needs
        /// none.
        /// </summary>
        internal Resources()
        {
        }

        /// <summary>
        /// Loads the strings embedded in this assembly under the given base name. If that name
        /// matched no embedded resource, the first string lookup would throw instead of returning
        /// text.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager
        {
            // The null-coalescing assignment builds and stores the manager on the first call;
            // every later call returns the stored one.
            get { return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.RibbonItems.Properties.Resources", typeof(Resources).Assembly)); }
        }

        /// <summary>
        /// Passed to every lookup. While it is null, ResourceManager uses the calling thread's
        /// current UI culture. A key missing for that culture falls back to the neutral resources.
        /// Because no property keeps its value, setting this changes the language of all later
        /// reads.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property passes its own name as the key, so a renamed property must keep the old
        /// key string to match the resource entry. An unknown key yields null rather than an
        /// exception.
        /// </summary>
        public static string AutoCADBusyTerminateFirst => ResourceManager.GetString("AutoCADBusyTerminateFirst", Culture);

        public static string ChangingSelectedJobFailed => ResourceManager.GetString("ChangingSelectedJobFailed", Culture);

        public static string CommandGenerateGraphic_KeywordDiscard => ResourceManager.GetString("CommandGenerateGraphic_KeywordDiscard", Culture);

        public static string CommandGenerateGraphic_KeywordKeep => ResourceManager.GetString("CommandGenerateGraphic_KeywordKeep", Culture);

        public static string CommandNotPermitted => ResourceManager.GetString("CommandNotPermitted", Culture);

        public static string CommandScriptingActive => ResourceManager.GetString("CommandScriptingActive", Culture);

        public static string DeactivateCommandScripting => ResourceManager.GetString("DeactivateCommandScripting", Culture);

        public static string DefaultDisplayModelText => ResourceManager.GetString("DefaultDisplayModelText", Culture);

        public static string DeleteDisplayModelFromLastUsedList => ResourceManager.GetString("DeleteDisplayModelFromLastUsedList", Culture);

        public static string DeleteDisplayModelFromLastUsedMessageBoxCaption => ResourceManager.GetString("DeleteDisplayModelFromLastUsedMessageBoxCaption", Culture);

        public static string DisplayModelCouldNotBeLoaded => ResourceManager.GetString("DisplayModelCouldNotBeLoaded", Culture);

        public static string DisplayModelFileNotFoundToolTip => ResourceManager.GetString("DisplayModelFileNotFoundToolTip", Culture);

        public static string DisplayModelLoadProgressIndicatorMessage => ResourceManager.GetString("DisplayModelLoadProgressIndicatorMessage", Culture);

        public static string DisplayModelLoadProgressIndicatorTitle => ResourceManager.GetString("DisplayModelLoadProgressIndicatorTitle", Culture);

        public static string DrawingOfDisplayModelFailed => ResourceManager.GetString("DrawingOfDisplayModelFailed", Culture);

        public static string ErrJobNotFound => ResourceManager.GetString("ErrJobNotFound", Culture);

        public static string ErrJobNull => ResourceManager.GetString("ErrJobNull", Culture);

        public static string ErrorSelectedFileReadOnly => ResourceManager.GetString("ErrorSelectedFileReadOnly", Culture);

        public static string Exception_NotLogin => ResourceManager.GetString("Exception_NotLogin", Culture);

        public static string GenerateGraphicCanceled => ResourceManager.GetString("GenerateGraphicCanceled", Culture);

        public static string GraphicsGenerationFailed => ResourceManager.GetString("GraphicsGenerationFailed", Culture);

        public static string GraphicsGenerationFailedUnknown => ResourceManager.GetString("GraphicsGenerationFailedUnknown", Culture);

        public static string ImportOfDisplayModelFailed => ResourceManager.GetString("ImportOfDisplayModelFailed", Culture);

        public static string NoDisplayModelLoaded => ResourceManager.GetString("NoDisplayModelLoaded", Culture);

        /// <summary>
        /// Written on the command line by ImportAndSynchronizeDisplayModel when the generator
        /// returns no model from the import.
        /// </summary>
        public static string NothingCouldBeImported => ResourceManager.GetString("NothingCouldBeImported", Culture);

        public static string OpenDMCommand_Succeeded => ResourceManager.GetString("OpenDMCommand_Succeeded", Culture);

        /// <summary>
        /// Title of the open file dialog in which OpenDisplayModelUi asks for the display model
        /// file.
        /// </summary>
        public static string OpenDisplayModelFile => ResourceManager.GetString("OpenDisplayModelFile", Culture);

        public static string TaskDialogButtonText_CommandInProgressDontStop => ResourceManager.GetString("TaskDialogButtonText_CommandInProgressDontStop", Culture);

        public static string TaskDialogButtonText_CommandInProgressStop => ResourceManager.GetString("TaskDialogButtonText_CommandInProgressStop", Culture);

        public static string TaskDialogButtonText_LayerSettingsModifiedDiscard => ResourceManager.GetString("TaskDialogButtonText_LayerSettingsModifiedDiscard", Culture);

        public static string TaskDialogButtonText_LayerSettingsModifiedKeep => ResourceManager.GetString("TaskDialogButtonText_LayerSettingsModifiedKeep", Culture);

        public static string TaskDialogButtonText_OpenTopobaseAdministrator => ResourceManager.GetString("TaskDialogButtonText_OpenTopobaseAdministrator", Culture);

        public static string TaskDialogContent_CommandInProgress => ResourceManager.GetString("TaskDialogContent_CommandInProgress", Culture);

        public static string TaskDialogContent_LayerSettingsModified => ResourceManager.GetString("TaskDialogContent_LayerSettingsModified", Culture);

        public static string TaskDialogContent_NoMapDefinition => ResourceManager.GetString("TaskDialogContent_NoMapDefinition", Culture);

        public static string TaskDialogInstruction_CommandInProgress => ResourceManager.GetString("TaskDialogInstruction_CommandInProgress", Culture);

        public static string TaskDialogInstruction_MustConfigTBWeb => ResourceManager.GetString("TaskDialogInstruction_MustConfigTBWeb", Culture);

        public static string TaskDialogInstruction_MustPublishToMapGuide => ResourceManager.GetString("TaskDialogInstruction_MustPublishToMapGuide", Culture);

        public static string TaskDialogTitle_CommandInProgress => ResourceManager.GetString("TaskDialogTitle_CommandInProgress", Culture);

        public static string TaskDialogTitle_ConfigDMForWeb => ResourceManager.GetString("TaskDialogTitle_ConfigDMForWeb", Culture);

        public static string TaskDialogTitle_LayerSettingsModified => ResourceManager.GetString("TaskDialogTitle_LayerSettingsModified", Culture);

        public static string TopobaseNotLoaded => ResourceManager.GetString("TopobaseNotLoaded", Culture);

        public static string noWorkspaceOpen => ResourceManager.GetString("noWorkspaceOpen", Culture);

        /// <summary>
        /// Caption of the information message box that ShowInfoMessageBox opens.
        /// </summary>
        public static string titleInformation => ResourceManager.GetString("titleInformation", Culture);

        public static string DisplayModelSaved => ResourceManager.GetString("DisplayModelSaved", Culture);

        /// <summary>
        /// Prompt that OpenDisplayModelCli passes to the editor's GetString when FILEDIA is 0. An
        /// empty answer or a cancelled prompt ends the command without a message.
        /// </summary>
        public static string EnterDisplayModelFileName => ResourceManager.GetString("EnterDisplayModelFileName", Culture);

        /// <summary>
        /// A format string. OpenDisplayModelCli fills its first placeholder with the full path,
        /// resolved against the current directory, that does not exist, and writes the result on a
        /// new command line line. Changing the placeholders here must match that single-argument
        /// string.Format call.
        /// </summary>
        public static string DisplayModelFileNotFound => ResourceManager.GetString("DisplayModelFileNotFound", Culture);

        public static string DisplayModelNotSavedUseSaveAs => ResourceManager.GetString("DisplayModelNotSavedUseSaveAs", Culture);
    }
}
