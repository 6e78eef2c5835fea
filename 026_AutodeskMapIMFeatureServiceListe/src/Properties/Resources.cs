// Strongly typed access to the part's string resources (Resources.resx).
namespace Autodesk.Map.IM.FeatureServiceListener.Properties
{
    internal class Resources
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.FeatureServiceListener.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to The document of the feature is not open; the feature cannot be deleted.</summary>
        internal static string CLI_Prompt_DocumentIsNotOpenedFeatureCannotBeDeleted => ResourceManager.GetString("CLI_Prompt_DocumentIsNotOpenedFeatureCannotBeDeleted", Culture);
        /// <summary>Looks up a localized string similar to The feature cannot be deleted.</summary>
        internal static string CLI_Prompt_Feature_cannot_be_deleted => ResourceManager.GetString("CLI_Prompt_Feature_cannot_be_deleted", Culture);
        /// <summary>Looks up a localized string similar to Modifying multiple industry model based features is not supported with this command.</summary>
        internal static string CLI_Prompt_ModifyingMultipleIndustryModelBasedFeaturesIsNotSupportedWithThisCommand => ResourceManager.GetString("CLI_Prompt_ModifyingMultipleIndustryModelBasedFeaturesIsNotSupportedWithThisCommand", Culture);
        /// <summary>Looks up a localized string similar to Choose the feature class to create.</summary>
        internal static string DialogInstruction_ChooseFeatureClass => ResourceManager.GetString("DialogInstruction_ChooseFeatureClass", Culture);
        /// <summary>Looks up a localized string similar to {0} - {1}</summary>
        internal static string DialogTitle_FeaturesToBeDeletedWithConnectionName => ResourceManager.GetString("DialogTitle_FeaturesToBeDeletedWithConnectionName", Culture);
        /// <summary>Looks up a localized string similar to CUTCLIP is not supported for industry model features.</summary>
        internal static string ErrorMessage_CUTCLIPIsNotSupported => ResourceManager.GetString("ErrorMessage_CUTCLIPIsNotSupported", Culture);
        /// <summary>Looks up a localized string similar to The update was cancelled.</summary>
        internal static string ErrorMessage_The_update_was_cancelled => ResourceManager.GetString("ErrorMessage_The_update_was_cancelled", Culture);
        /// <summary>Looks up a localized string similar to The schema of an industry model has to be edited using the administrator.</summary>
        internal static string ErrorMessage_TopobaseSchemaHasToBeEditedUsingTopobaseAdministrator => ResourceManager.GetString("ErrorMessage_TopobaseSchemaHasToBeEditedUsingTopobaseAdministrator", Culture);
        /// <summary>Looks up a localized string similar to The geometry of the inserted feature is not valid.</summary>
        internal static string Error_InvalidGeometryOnInsert => ResourceManager.GetString("Error_InvalidGeometryOnInsert", Culture);
        /// <summary>Looks up a localized string similar to The geometry of the modified feature is not valid.</summary>
        internal static string Error_InvalidGeometryOnModify => ResourceManager.GetString("Error_InvalidGeometryOnModify", Culture);
        /// <summary>Looks up a localized string similar to The geometry of the updated feature is not valid.</summary>
        internal static string Error_InvalidGeometryOnUpdate => ResourceManager.GetString("Error_InvalidGeometryOnUpdate", Culture);
        /// <summary>Looks up a localized string similar to Insert is not supported; use the enterprise industry model explorer to create new features.</summary>
        internal static string ExceptionMessage_InsertIsNotSupportedUseEnterpriseIndustryModelExplorerToCreateNewFeatures => ResourceManager.GetString("ExceptionMessage_InsertIsNotSupportedUseEnterpriseIndustryModelExplorerToCreateNewFeatures", Culture);
        /// <summary>Looks up a localized string similar to The feature class {0} was not found in the document.</summary>
        internal static string ExceptionText_FeatureClassWasNotFoundInDocument => ResourceManager.GetString("ExceptionText_FeatureClassWasNotFoundInDocument", Culture);
        /// <summary>Looks up a localized string similar to Failed to retrieve the spatial service.</summary>
        internal static string Exception_FailedToRetrieveSpatialService => ResourceManager.GetString("Exception_FailedToRetrieveSpatialService", Culture);
        /// <summary>Looks up a localized string similar to A multi feature cannot be digitized.</summary>
        internal static string Exception_MultitFeatureCannotBeDigitized => ResourceManager.GetString("Exception_MultitFeatureCannotBeDigitized", Culture);
        /// <summary>Looks up a localized string similar to The required industry model document is not open; the feature cannot be created.</summary>
        internal static string Exception_TheRequiredTopobaseDocumentIsNotOpenFeatureCannotBeCreated => ResourceManager.GetString("Exception_TheRequiredTopobaseDocumentIsNotOpenFeatureCannotBeCreated", Culture);
        /// <summary>Looks up a localized string similar to Undo for insert and delete is not supported.</summary>
        internal static string Exception_UndoForInsertAndDeleteIsNotSupported => ResourceManager.GetString("Exception_UndoForInsertAndDeleteIsNotSupported", Culture);
        /// <summary>Looks up a localized string similar to ChooseFeatureClass</summary>
        internal static string HelpContext_ChooseFeatureClass => ResourceManager.GetString("HelpContext_ChooseFeatureClass", Culture);
        /// <summary>Looks up a localized string similar to Moving features</summary>
        internal static string ProgressTextMove => ResourceManager.GetString("ProgressTextMove", Culture);
    }
}
