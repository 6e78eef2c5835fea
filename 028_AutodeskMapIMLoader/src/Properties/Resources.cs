// Strongly typed access to the part's string resources (Resources.resx).
namespace Autodesk.Map.IM.Loader.Properties
{
    internal class Resources
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.Loader.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to {0} changed features were checked in..</summary>
        internal static string CheckedIn => ResourceManager.GetString("CheckedIn", Culture);
        /// <summary>Looks up a localized string similar to {0} changed features are not checked in yet..</summary>
        internal static string OutstandingCheckIns => ResourceManager.GetString("OutstandingCheckIns", Culture);
        /// <summary>Looks up a localized string similar to The data of the drawing and of the industry model may differ. Check the data before you go on..</summary>
        internal static string EditSetAndOfflineEditingDataIntegrity => ResourceManager.GetString("EditSetAndOfflineEditingDataIntegrity", Culture);
        /// <summary>Looks up a localized string similar to Data integrity.</summary>
        internal static string EditSetAndOfflineEditingDataIntegrityTitle => ResourceManager.GetString("EditSetAndOfflineEditingDataIntegrityTitle", Culture);
        /// <summary>Looks up a localized string similar to The drawing is disconnected from the enterprise industry model..</summary>
        internal static string EditSetAndOfflineEditingDisconnectedFromEnterpriseIndustryModel => ResourceManager.GetString("EditSetAndOfflineEditingDisconnectedFromEnterpriseIndustryModel", Culture);
        /// <summary>Looks up a localized string similar to The drawing is disconnected from the industry model..</summary>
        internal static string EditSetAndOfflineEditingDisconnectedFromIndustryModel => ResourceManager.GetString("EditSetAndOfflineEditingDisconnectedFromIndustryModel", Culture);
        /// <summary>Looks up a localized string similar to Override the data integrity check.</summary>
        internal static string EditSetAndOfflineEditingOverrideDataIntegrity => ResourceManager.GetString("EditSetAndOfflineEditingOverrideDataIntegrity", Culture);
        /// <summary>Looks up a localized string similar to The layer cannot be refreshed while it holds modified features..</summary>
        internal static string EditSetRefreshLayerWhenMod => ResourceManager.GetString("EditSetRefreshLayerWhenMod", Culture);
        /// <summary>Looks up a localized string similar to Layers based on an industry model cannot be taken offline..</summary>
        internal static string ErrorStack_Warning_IndustriesModelBasedLayersCannotBeTakenOffline => ResourceManager.GetString("ErrorStack_Warning_IndustriesModelBasedLayersCannotBeTakenOffline", Culture);
        /// <summary>Looks up a localized string similar to The drawing template cannot be opened..</summary>
        internal static string ExceptionCannotOpenDrawingTemplateMainInstruction => ResourceManager.GetString("ExceptionCannotOpenDrawingTemplateMainInstruction", Culture);
        /// <summary>Looks up a localized string similar to The drawing template {0} is corrupt and cannot be read..</summary>
        internal static string ExceptionCannotReadCorruptDrawingTemplate => ResourceManager.GetString("ExceptionCannotReadCorruptDrawingTemplate", Culture);
        /// <summary>Looks up a localized string similar to The drawing template {0} cannot be read..</summary>
        internal static string ExceptionCannotReadDrawingTemplateUnknown => ResourceManager.GetString("ExceptionCannotReadDrawingTemplateUnknown", Culture);
        /// <summary>Looks up a localized string similar to Cannot switch to edit set or offline mode while several industry models are open..</summary>
        internal static string ExceptionCannotSwitchToEditSetOfflineModeWithMultipleIndustryModels => ResourceManager.GetString("ExceptionCannotSwitchToEditSetOfflineModeWithMultipleIndustryModels", Culture);
        /// <summary>Looks up a localized string similar to The embedded industry model file could not be extracted: {0}.</summary>
        internal static string ExceptionDuringExtractEmbeddedIndustrySqliteFile => ResourceManager.GetString("ExceptionDuringExtractEmbeddedIndustrySqliteFile", Culture);
        /// <summary>Looks up a localized string similar to The data could not be extracted..</summary>
        internal static string ExceptionExtractDataProcessMainInstruction => ResourceManager.GetString("ExceptionExtractDataProcessMainInstruction", Culture);
        /// <summary>Looks up a localized string similar to The drawing is not an industry model drawing template..</summary>
        internal static string ExceptionIsNotIndustryDrawingTemplate => ResourceManager.GetString("ExceptionIsNotIndustryDrawingTemplate", Culture);
        /// <summary>Looks up a localized string similar to The workspace has no drawing template. Do you want to choose a drawing?.</summary>
        internal static string ExceptionMissingDrawingTemplateContentText => ResourceManager.GetString("ExceptionMissingDrawingTemplateContentText", Culture);
        /// <summary>Looks up a localized string similar to The drawing template is missing..</summary>
        internal static string ExceptionMissingDrawingTemplateMainInstruction => ResourceManager.GetString("ExceptionMissingDrawingTemplateMainInstruction", Culture);
        /// <summary>Looks up a localized string similar to These modules and extensions are missing: {0}Do you want to go on?.</summary>
        internal static string ExceptionMissingModulesAndExtensionsContentText => ResourceManager.GetString("ExceptionMissingModulesAndExtensionsContentText", Culture);
        /// <summary>Looks up a localized string similar to The data of missing modules and extensions is not copied..</summary>
        internal static string ExceptionMissingModulesAndExtensionsExpandedText => ResourceManager.GetString("ExceptionMissingModulesAndExtensionsExpandedText", Culture);
        /// <summary>Looks up a localized string similar to Modules and extensions are missing..</summary>
        internal static string ExceptionMissingModulesAndExtensionsMainInstruction => ResourceManager.GetString("ExceptionMissingModulesAndExtensionsMainInstruction", Culture);
        /// <summary>Looks up a localized string similar to Failed to generate the graphics..</summary>
        internal static string FailedToGenerateGraphics => ResourceManager.GetString("FailedToGenerateGraphics", Culture);
        /// <summary>Looks up a localized string similar to Failed to update the coordinate system of the database..</summary>
        internal static string FailedToUpdateDbCs => ResourceManager.GetString("FailedToUpdateDbCs", Culture);
        /// <summary>Looks up a localized string similar to The document could not be checked in..</summary>
        internal static string FileNewOpenDocumentCheckInException => ResourceManager.GetString("FileNewOpenDocumentCheckInException", Culture);
        /// <summary>Looks up a localized string similar to {0} features are to be extracted. Do you want to go on?.</summary>
        internal static string LimitExceedsTaskDialogMainInstruction => ResourceManager.GetString("LimitExceedsTaskDialogMainInstruction", Culture);
        /// <summary>Looks up a localized string similar to ExtractFeaturesLimit.</summary>
        internal static string LimitExceedsTaskDialogVerificationHandlerDataDialogName => ResourceManager.GetString("LimitExceedsTaskDialogVerificationHandlerDataDialogName", Culture);
        /// <summary>Looks up a localized string similar to EditSetModeOfflineEditing.</summary>
        internal static string LimitExceedsTaskDialogVerificationHandlerDataFeatureName => ResourceManager.GetString("LimitExceedsTaskDialogVerificationHandlerDataFeatureName", Culture);
        /// <summary>Looks up a localized string similar to Extract features.</summary>
        internal static string LimitExceedsTaskDialogVerificationHandlerDataTitle => ResourceManager.GetString("LimitExceedsTaskDialogVerificationHandlerDataTitle", Culture);
        /// <summary>Looks up a localized string similar to Do not show this message again.</summary>
        internal static string LimitExceedsTaskDialogVerificationText => ResourceManager.GetString("LimitExceedsTaskDialogVerificationText", Culture);
        /// <summary>Looks up a localized string similar to - {0}.</summary>
        internal static string MissingModuleName => ResourceManager.GetString("MissingModuleName", Culture);
        /// <summary>Looks up a localized string similar to Cannot open file.</summary>
        internal static string MsgTitleCantOpenFile => ResourceManager.GetString("MsgTitleCantOpenFile", Culture);
        /// <summary>Looks up a localized string similar to No feature class is common to the source and the target..</summary>
        internal static string NoFeatureClassIsCommonInSourceAndTargetMainInstruction => ResourceManager.GetString("NoFeatureClassIsCommonInSourceAndTargetMainInstruction", Culture);
        /// <summary>Looks up a localized string similar to Extracting the SQLite files....</summary>
        internal static string ProgressIndicatorSwitchingEditSetModeMessageExtractingSqliteFiles => ResourceManager.GetString("ProgressIndicatorSwitchingEditSetModeMessageExtractingSqliteFiles", Culture);
        /// <summary>Looks up a localized string similar to Reading the drawing....</summary>
        internal static string ProgressIndicatorSwitchingEditSetModeMessageReadingDrawing => ResourceManager.GetString("ProgressIndicatorSwitchingEditSetModeMessageReadingDrawing", Culture);
        /// <summary>Looks up a localized string similar to Validating the SQLite files....</summary>
        internal static string ProgressIndicatorSwitchingEditSetModeMessageValidateSqlite => ResourceManager.GetString("ProgressIndicatorSwitchingEditSetModeMessageValidateSqlite", Culture);
        /// <summary>Looks up a localized string similar to Switching the editing mode.</summary>
        internal static string ProgressIndicatorSwitchingEditSetModeTitle => ResourceManager.GetString("ProgressIndicatorSwitchingEditSetModeTitle", Culture);
        /// <summary>Looks up a localized string similar to Copying data... {0:0}%.</summary>
        internal static string ProgressIndicatorSwitchingEditSetOrOfflineModeMessageCopyData => ResourceManager.GetString("ProgressIndicatorSwitchingEditSetOrOfflineModeMessageCopyData", Culture);
        /// <summary>Looks up a localized string similar to Preparing to copy data....</summary>
        internal static string ProgressIndicatorSwitchingEditSetOrOfflineModeMessagePrepareCopyData => ResourceManager.GetString("ProgressIndicatorSwitchingEditSetOrOfflineModeMessagePrepareCopyData", Culture);
        /// <summary>Looks up a localized string similar to Generating graphics....</summary>
        internal static string ProgressIndicatorSwitchingMessageGenerateGraphics => ResourceManager.GetString("ProgressIndicatorSwitchingMessageGenerateGraphics", Culture);
        /// <summary>Looks up a localized string similar to Generating graphics of {0}....</summary>
        internal static string ProgressIndicatorSwitchingMessageGenerateGraphicsLayer => ResourceManager.GetString("ProgressIndicatorSwitchingMessageGenerateGraphicsLayer", Culture);
        /// <summary>Looks up a localized string similar to The data source uses functions specific to its provider..</summary>
        internal static string ProviderSpecificFunctionsContentText => ResourceManager.GetString("ProviderSpecificFunctionsContentText", Culture);
        /// <summary>Looks up a localized string similar to Functions specific to a provider are not copied..</summary>
        internal static string ProviderSpecificFunctionsExpandedText => ResourceManager.GetString("ProviderSpecificFunctionsExpandedText", Culture);
        /// <summary>Looks up a localized string similar to Provider specific functions.</summary>
        internal static string ProviderSpecificFunctionsMainInstruction => ResourceManager.GetString("ProviderSpecificFunctionsMainInstruction", Culture);
        /// <summary>Looks up a localized string similar to RIBBON.</summary>
        internal static string RibbonCommand => ResourceManager.GetString("RibbonCommand", Culture);
        /// <summary>Looks up a localized string similar to The SQLite file has open structure updates. {0}.</summary>
        internal static string SqliteFileHasOpenUpdatesContentText => ResourceManager.GetString("SqliteFileHasOpenUpdatesContentText", Culture);
        /// <summary>Looks up a localized string similar to The updates are applied now..</summary>
        internal static string SqliteFileHasOpenUpdatesContentTextHint => ResourceManager.GetString("SqliteFileHasOpenUpdatesContentTextHint", Culture);
        /// <summary>Looks up a localized string similar to The SQLite file has open structure updates. Start {0} or {1} to apply them. {2}.</summary>
        internal static string SqliteFileHasOpenUpdatesContentTextManually => ResourceManager.GetString("SqliteFileHasOpenUpdatesContentTextManually", Culture);
        /// <summary>Looks up a localized string similar to The SQLite file has open updates..</summary>
        internal static string SqliteFileHasOpenUpdatesMainInstruction => ResourceManager.GetString("SqliteFileHasOpenUpdatesMainInstruction", Culture);
        /// <summary>Looks up a localized string similar to Initializing {0}.</summary>
        internal static string TopobaseInitializing => ResourceManager.GetString("TopobaseInitializing", Culture);
    }
}
