// The publish parts' string resources (Res/Resources.resx), read by parts 007 and 008.
using System.Globalization;
using System.Resources;

namespace Autodesk.Gis.Publish.Res
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Created on the first read of ResourceManager and reused for every later lookup.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// The base name must equal the embedded resource's manifest name. If the .resx file moves
        /// to another folder or namespace, every lookup below throws
        /// MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Autodesk.Gis.Publish.Res.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Passed to every lookup. While null, ResourceManager uses the thread's current UI culture
        /// at the time of each read.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property here reads the entry whose key is the property's own name. Nothing is
        /// cached, so a change to Culture shows on the next read.
        /// </summary>
        public static string DWGConfigurationViewModel_UnknownCS => ResourceManager.GetString("DWGConfigurationViewModel_UnknownCS", Culture);

        /// <summary>
        /// Keys are matched case-sensitively, because IgnoreCase is left at false. A key renamed in
        /// the .resx file must be renamed here as well.
        /// </summary>
        public static string ErrorMessage_CanNotApplyCaption => ResourceManager.GetString("ErrorMessage_CanNotApplyCaption", Culture);

        public static string ErrorMessage_CanNotApplyMessage => ResourceManager.GetString("ErrorMessage_CanNotApplyMessage", Culture);

        public static string ErrorMessage_ConfigurationErrorCaption => ResourceManager.GetString("ErrorMessage_ConfigurationErrorCaption", Culture);

        public static string ErrorMessage_FailToSetFilter => ResourceManager.GetString("ErrorMessage_FailToSetFilter", Culture);

        public static string ErrorMessage_FailedToPublish => ResourceManager.GetString("ErrorMessage_FailedToPublish", Culture);

        public static string ErrorMessage_FailedToPublishWithInnerReason => ResourceManager.GetString("ErrorMessage_FailedToPublishWithInnerReason", Culture);

        public static string ErrorMessage_InvalidConnection => ResourceManager.GetString("ErrorMessage_InvalidConnection", Culture);

        public static string ErrorMessage_NoLockFC => ResourceManager.GetString("ErrorMessage_NoLockFC", Culture);

        public static string ErrorMessage_NoLockProperty => ResourceManager.GetString("ErrorMessage_NoLockProperty", Culture);

        public static string ErrorMessage_NoLockSchema => ResourceManager.GetString("ErrorMessage_NoLockSchema", Culture);

        public static string ErrorMessage_UserCancelled => ResourceManager.GetString("ErrorMessage_UserCancelled", Culture);

        /// <summary>
        /// GetString returns null when no resource of Culture or of its fallback cultures has this
        /// key, so callers may receive null.
        /// </summary>
        public static string MapNameQueryingEventArgs_NameNotInList => ResourceManager.GetString("MapNameQueryingEventArgs_NameNotInList", Culture);

        /// <summary>
        /// Looked up in the same resources as the other entries; the key prefix only groups names
        /// and plays no part in the lookup.
        /// </summary>
        public static string PropertyPublishConfiguration_NoRenameOnID => ResourceManager.GetString("PropertyPublishConfiguration_NoRenameOnID", Culture);

        public static string PropertyPublishConfiguration_NoUnSelectOnID => ResourceManager.GetString("PropertyPublishConfiguration_NoUnSelectOnID", Culture);

        /// <summary>
        /// A missing translation falls back to the neutral resources before null is returned.
        /// </summary>
        public static string PublishConfig_FdoOnly => ResourceManager.GetString("PublishConfig_FdoOnly", Culture);

        public static string PublishConfig_LoadProgress => ResourceManager.GetString("PublishConfig_LoadProgress", Culture);

        public static string PublishItem_BigVersion => ResourceManager.GetString("PublishItem_BigVersion", Culture);

        /// <summary>
        /// Each read repeats the lookup through the shared manager, which keeps its loaded resource
        /// sets between calls.
        /// </summary>
        public static string PublishLog_1Error => ResourceManager.GetString("PublishLog_1Error", Culture);

        public static string PublishLog_1Warning => ResourceManager.GetString("PublishLog_1Warning", Culture);

        public static string PublishLog_Errors => ResourceManager.GetString("PublishLog_Errors", Culture);

        public static string PublishLog_FailedToPublishDWG => ResourceManager.GetString("PublishLog_FailedToPublishDWG", Culture);

        public static string PublishLog_FailedToPublishFeatureSource => ResourceManager.GetString("PublishLog_FailedToPublishFeatureSource", Culture);

        public static string PublishLog_FailedToPublishLayer => ResourceManager.GetString("PublishLog_FailedToPublishLayer", Culture);

        public static string PublishLog_FailedToPublishMap => ResourceManager.GetString("PublishLog_FailedToPublishMap", Culture);

        public static string PublishLog_PublishCancelled => ResourceManager.GetString("PublishLog_PublishCancelled", Culture);

        public static string PublishLog_PublishFeatureSource => ResourceManager.GetString("PublishLog_PublishFeatureSource", Culture);

        public static string PublishLog_PublishLayer => ResourceManager.GetString("PublishLog_PublishLayer", Culture);

        public static string PublishLog_PublishingDWG => ResourceManager.GetString("PublishLog_PublishingDWG", Culture);

        public static string PublishLog_PublishingMap => ResourceManager.GetString("PublishLog_PublishingMap", Culture);

        public static string PublishLog_ResourceIdChanged => ResourceManager.GetString("PublishLog_ResourceIdChanged", Culture);

        public static string PublishLog_SendingData => ResourceManager.GetString("PublishLog_SendingData", Culture);

        public static string PublishLog_UnableToPublish1DWG => ResourceManager.GetString("PublishLog_UnableToPublish1DWG", Culture);

        public static string PublishLog_UnableToPublish1FeatureSource => ResourceManager.GetString("PublishLog_UnableToPublish1FeatureSource", Culture);

        public static string PublishLog_UnableToPublish1Layer => ResourceManager.GetString("PublishLog_UnableToPublish1Layer", Culture);

        public static string PublishLog_UnableToPublish1Map => ResourceManager.GetString("PublishLog_UnableToPublish1Map", Culture);

        public static string PublishLog_UnableToPublishDWGs => ResourceManager.GetString("PublishLog_UnableToPublishDWGs", Culture);

        public static string PublishLog_UnableToPublishFeatureSources => ResourceManager.GetString("PublishLog_UnableToPublishFeatureSources", Culture);

        public static string PublishLog_UnableToPublishLayers => ResourceManager.GetString("PublishLog_UnableToPublishLayers", Culture);

        public static string PublishLog_UnableToPublishMaps => ResourceManager.GetString("PublishLog_UnableToPublishMaps", Culture);

        public static string PublishLog_Warning => ResourceManager.GetString("PublishLog_Warning", Culture);

        public static string PublishLog_Warnings => ResourceManager.GetString("PublishLog_Warnings", Culture);

        /// <summary>
        /// The value is returned exactly as stored, with no formatting applied here.
        /// </summary>
        public static string PublishProgressIndicator_Caption => ResourceManager.GetString("PublishProgressIndicator_Caption", Culture);

        public static string PublishProgressIndicator_CurrentOutOfRange => ResourceManager.GetString("PublishProgressIndicator_CurrentOutOfRange", Culture);

        public static string PublishProgressIndicator_Label => ResourceManager.GetString("PublishProgressIndicator_Label", Culture);

        public static string PublishProgressIndicator_ProgressOutOfRange => ResourceManager.GetString("PublishProgressIndicator_ProgressOutOfRange", Culture);

        public static string PublishReconfigurableItemViewModel_Locked => ResourceManager.GetString("PublishReconfigurableItemViewModel_Locked", Culture);

        /// <summary>
        /// Read at the moment of use, so it follows the Culture in effect then.
        /// </summary>
        public static string PublishReconfigurableName_NullOriginalName => ResourceManager.GetString("PublishReconfigurableName_NullOriginalName", Culture);

        /// <summary>
        /// Every key must match the .resx entry exactly, including underscores and case.
        /// </summary>
        public static string PublishUI_ApplyTemplate => ResourceManager.GetString("PublishUI_ApplyTemplate", Culture);

        public static string PublishUI_AssignCSTooltip => ResourceManager.GetString("PublishUI_AssignCSTooltip", Culture);

        public static string PublishUI_AssignCSTooltipDisabled => ResourceManager.GetString("PublishUI_AssignCSTooltipDisabled", Culture);

        public static string PublishUI_ConfigFileWrong_Msg => ResourceManager.GetString("PublishUI_ConfigFileWrong_Msg", Culture);

        public static string PublishUI_ConfigFileWrong_Title => ResourceManager.GetString("PublishUI_ConfigFileWrong_Title", Culture);

        public static string PublishUI_FDOData_No => ResourceManager.GetString("PublishUI_FDOData_No", Culture);

        public static string PublishUI_FDOData_Yes => ResourceManager.GetString("PublishUI_FDOData_Yes", Culture);

        public static string PublishUI_Filter_No => ResourceManager.GetString("PublishUI_Filter_No", Culture);

        public static string PublishUI_Filter_Yes => ResourceManager.GetString("PublishUI_Filter_Yes", Culture);

        public static string PublishUI_LoadConfig_Fail_Msg => ResourceManager.GetString("PublishUI_LoadConfig_Fail_Msg", Culture);

        public static string PublishUI_LoadConfig_Fail_Title => ResourceManager.GetString("PublishUI_LoadConfig_Fail_Title", Culture);

        public static string PublishUI_LoadConfig_Msg => ResourceManager.GetString("PublishUI_LoadConfig_Msg", Culture);

        public static string PublishUI_LoadConfig_Title => ResourceManager.GetString("PublishUI_LoadConfig_Title", Culture);

        public static string PublishUI_OpenDWGFile => ResourceManager.GetString("PublishUI_OpenDWGFile", Culture);

        public static string PublishUI_RemoveFile_Msg => ResourceManager.GetString("PublishUI_RemoveFile_Msg", Culture);

        public static string PublishUI_RemoveFile_Title => ResourceManager.GetString("PublishUI_RemoveFile_Title", Culture);

        public static string PublishUI_SaveConfig_File_Filter => ResourceManager.GetString("PublishUI_SaveConfig_File_Filter", Culture);

        public static string PublishUI_SaveConfig_File_Name => ResourceManager.GetString("PublishUI_SaveConfig_File_Name", Culture);

        public static string PublishUI_SelectedDWGFileName => ResourceManager.GetString("PublishUI_SelectedDWGFileName", Culture);

        public static string PublishUI_SelectedDWGFileNum => ResourceManager.GetString("PublishUI_SelectedDWGFileNum", Culture);

        public static string PublishUI_SetExternalReference_Disable => ResourceManager.GetString("PublishUI_SetExternalReference_Disable", Culture);

        public static string PublishUI_SetExternalReference_Off => ResourceManager.GetString("PublishUI_SetExternalReference_Off", Culture);

        public static string PublishUI_SetExternalReference_On => ResourceManager.GetString("PublishUI_SetExternalReference_On", Culture);

        /// <summary>
        /// Unlike the PublishUI entries, this key has an underscore after Publish, and the lookup
        /// needs it.
        /// </summary>
        public static string Publish_SaveConfig_Msg_Fail => ResourceManager.GetString("Publish_SaveConfig_Msg_Fail", Culture);

        public static string Publish_SaveConfig_Msg_Success => ResourceManager.GetString("Publish_SaveConfig_Msg_Success", Culture);

        public static string Publish_SaveConfig_Title => ResourceManager.GetString("Publish_SaveConfig_Title", Culture);

        /// <summary>
        /// Looked up through the same shared manager and Culture as the entries above.
        /// </summary>
        public static string ResultDialog_DWGResult => ResourceManager.GetString("ResultDialog_DWGResult", Culture);

        public static string ResultDialog_FSResult => ResourceManager.GetString("ResultDialog_FSResult", Culture);

        public static string ResultDialog_LDResult => ResourceManager.GetString("ResultDialog_LDResult", Culture);

        public static string ResultDialog_MDResult => ResourceManager.GetString("ResultDialog_MDResult", Culture);

        public static string ResultDialog_ViewLog => ResourceManager.GetString("ResultDialog_ViewLog", Culture);

        /// <summary>
        /// Returns null, like every entry here, when neither Culture nor its fallbacks have the
        /// key.
        /// </summary>
        public static string ResultLog_ResourceAlreadyExists => ResourceManager.GetString("ResultLog_ResourceAlreadyExists", Culture);
    }
}
