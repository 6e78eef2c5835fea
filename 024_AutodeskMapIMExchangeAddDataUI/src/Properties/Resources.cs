/*
 * Exposes the assembly's localized texts as static properties, each reading the key spelled like
 * its property name from one shared ResourceManager under the culture held in Culture. The manager
 * is created on first use and kept. Nothing is cached per text, so every property read does a
 * fresh lookup, and a change to Culture takes effect on the next read. Renaming a property leaves
 * its key string untouched, so the key literal and the resource entry must still agree.
 */
using System.Globalization;
using System.Resources;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Properties
{
    /// <summary>The texts of the part, read from Resources.resx.</summary>
    internal static class Resources
    {
        /// <summary>
        /// Null until ResourceManager is first read; after that it holds the one manager for the
        /// rest of the process.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// Every text property goes through this getter, so the manager is built by whichever text
        /// is read first.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            // The ?? assignment builds the manager only while the field is null; two threads
            // reading it first at the same moment may each build one, and the later assignment is
            // kept, both reading the same embedded set. The base name must equal the embedded
            // resource's namespace plus file name, or lookups throw
            // MissingManifestResourceException.
            get { return resourceManager ?? (resourceManager = new ResourceManager("Autodesk.Map.IM.Exchange.AddData.UI.Properties.Resources", typeof(Resources).Assembly)); }
        }

        /// <summary>
        /// Null unless set, in which case GetString uses the current thread's UI culture. A culture
        /// without its own entry falls back through its parent cultures to the neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// GetString returns null, not an error, when the key is absent from every resource set in
        /// the fallback chain, so a misspelt key yields a null text.
        /// </summary>
        internal static string AddData => ResourceManager.GetString("AddData", Culture);

        internal static string AddDataContextIsNull => ResourceManager.GetString("AddDataContextIsNull", Culture);

        internal static string AddDataProfileCancelConfirmTitle => ResourceManager.GetString("AddDataProfileCancelConfirmTitle", Culture);

        internal static string AddDataProfileCancelConfirmation => ResourceManager.GetString("AddDataProfileCancelConfirmation", Culture);

        internal static string AddSourceCtlNull => ResourceManager.GetString("AddSourceCtlNull", Culture);

        internal static string AddingSourceFiles => ResourceManager.GetString("AddingSourceFiles", Culture);

        internal static string AddingTopobaseSources => ResourceManager.GetString("AddingTopobaseSources", Culture);

        /// <summary>
        /// Keys are matched with case by default, so this upper-case key has to stay exactly as it
        /// is written in the resource file.
        /// </summary>
        internal static string CANT_GET_SOURCE_CS => ResourceManager.GetString("CANT_GET_SOURCE_CS", Culture);

        internal static string CannotAddNewClassMapping => ResourceManager.GetString("CannotAddNewClassMapping", Culture);

        internal static string CannotZoomToExtents => ResourceManager.GetString("CannotZoomToExtents", Culture);

        internal static string ConnectionCouldNotBeOpened => ResourceManager.GetString("ConnectionCouldNotBeOpened", Culture);

        internal static string ConvertToIndustryModel => ResourceManager.GetString("ConvertToIndustryModel", Culture);

        internal static string ConvertingToIM => ResourceManager.GetString("ConvertingToIM", Culture);

        internal static string CreatingNewSources => ResourceManager.GetString("CreatingNewSources", Culture);

        /// <summary>
        /// Returned exactly as stored; any format the caller needs, such as a file dialog filter,
        /// lives in the resource text itself, not in this class.
        /// </summary>
        internal static string DwgFileFilter => ResourceManager.GetString("DwgFileFilter", Culture);

        internal static string Error => ResourceManager.GetString("Error", Culture);

        internal static string ExpressionBuilderTitle => ResourceManager.GetString("ExpressionBuilderTitle", Culture);

        internal static string FailedMappingGeometricProperty => ResourceManager.GetString("FailedMappingGeometricProperty", Culture);

        internal static string FailedToLoadOpenedDwgError => ResourceManager.GetString("FailedToLoadOpenedDwgError", Culture);

        internal static string FailureInitializingConvertToDataModelUI => ResourceManager.GetString("FailureInitializingConvertToDataModelUI", Culture);

        internal static string FdoConnectionInvalid => ResourceManager.GetString("FdoConnectionInvalid", Culture);

        internal static string FeatureClassPromptText => ResourceManager.GetString("FeatureClassPromptText", Culture);

        internal static string FeatureClassesColumn => ResourceManager.GetString("FeatureClassesColumn", Culture);

        internal static string FeaturePropertyPromptText => ResourceManager.GetString("FeaturePropertyPromptText", Culture);

        internal static string IMTargetCannotLocateAnActiveApplication => ResourceManager.GetString("IMTargetCannotLocateAnActiveApplication", Culture);

        internal static string IMTargetCannotLocateAnActiveIndustryModel => ResourceManager.GetString("IMTargetCannotLocateAnActiveIndustryModel", Culture);

        internal static string ImportDataFromFdoConnection => ResourceManager.GetString("ImportDataFromFdoConnection", Culture);

        internal static string ImportDataFromIndustryModelConnection => ResourceManager.GetString("ImportDataFromIndustryModelConnection", Culture);

        internal static string Information => ResourceManager.GetString("Information", Culture);

        internal static string InvalidSourceFile => ResourceManager.GetString("InvalidSourceFile", Culture);

        internal static string LayersColumn => ResourceManager.GetString("LayersColumn", Culture);

        internal static string Loading => ResourceManager.GetString("Loading", Culture);

        /// <summary>
        /// Like the others, this text is looked up again on each read, so a caller holding the
        /// string keeps the culture of the moment it read it.
        /// </summary>
        internal static string MappingNotSet => ResourceManager.GetString("MappingNotSet", Culture);

        internal static string MenuNameAddData => ResourceManager.GetString("MenuNameAddData", Culture);

        internal static string MergeBackSourceDescription => ResourceManager.GetString("MergeBackSourceDescription", Culture);

        internal static string Multiple => ResourceManager.GetString("Multiple", Culture);

        internal static string NoCoordinateSystem => ResourceManager.GetString("NoCoordinateSystem", Culture);

        internal static string NoDocumentFound => ResourceManager.GetString("NoDocumentFound", Culture);

        internal static string NoIndustryModelConnectionAvailable => ResourceManager.GetString("NoIndustryModelConnectionAvailable", Culture);

        internal static string NoRealFunctionForAdminPreview => ResourceManager.GetString("NoRealFunctionForAdminPreview", Culture);

        internal static string NoSampleData => ResourceManager.GetString("NoSampleData", Culture);

        internal static string NoSourceAttributeName => ResourceManager.GetString("NoSourceAttributeName", Culture);

        internal static string NoSourceClassName => ResourceManager.GetString("NoSourceClassName", Culture);

        internal static string NoTargetAttributeName => ResourceManager.GetString("NoTargetAttributeName", Culture);

        internal static string NoTargetClassName => ResourceManager.GetString("NoTargetClassName", Culture);

        /// <summary>
        /// The property name None is used as an ordinary key here; it only collides with nothing
        /// because the class declares no other member of that name.
        /// </summary>
        internal static string None => ResourceManager.GetString("None", Culture);

        internal static string NotAMap3DUser => ResourceManager.GetString("NotAMap3DUser", Culture);

        internal static string PreparingForDataImport => ResourceManager.GetString("PreparingForDataImport", Culture);

        internal static string ProgressIndicatorPrepareRedrawGraphicsLayer => ResourceManager.GetString("ProgressIndicatorPrepareRedrawGraphicsLayer", Culture);

        internal static string ProgressIndicatorRedrawGraphicsLayer => ResourceManager.GetString("ProgressIndicatorRedrawGraphicsLayer", Culture);

        internal static string ProgressIndicatorRedrawGraphicsTitle => ResourceManager.GetString("ProgressIndicatorRedrawGraphicsTitle", Culture);

        internal static string RebuildAndValidateTopology => ResourceManager.GetString("RebuildAndValidateTopology", Culture);

        internal static string RegisteringIndustryModelSources => ResourceManager.GetString("RegisteringIndustryModelSources", Culture);

        internal static string SQLiteFileFilter => ResourceManager.GetString("SQLiteFileFilter", Culture);

        internal static string SdfFileFilter => ResourceManager.GetString("SdfFileFilter", Culture);

        internal static string SelectAnIndustryModel => ResourceManager.GetString("SelectAnIndustryModel", Culture);

        internal static string ShpFileFilter => ResourceManager.GetString("ShpFileFilter", Culture);

        /// <summary>
        /// Any placeholders this text may hold are filled by the caller with string.Format; the
        /// lookup itself returns the raw stored text.
        /// </summary>
        internal static string StatisticsSummary => ResourceManager.GetString("StatisticsSummary", Culture);

        internal static string TargetPluginUnavailable => ResourceManager.GetString("TargetPluginUnavailable", Culture);

        internal static string TitleDomainMapping => ResourceManager.GetString("TitleDomainMapping", Culture);

        internal static string TitleValueMapping => ResourceManager.GetString("TitleValueMapping", Culture);

        internal static string TopologyCheckerFlyInNotFound => ResourceManager.GetString("TopologyCheckerFlyInNotFound", Culture);

        internal static string UnknownFeatureCount => ResourceManager.GetString("UnknownFeatureCount", Culture);

        internal static string Unspecified => ResourceManager.GetString("Unspecified", Culture);

        /// <summary>
        /// As with CANT_GET_SOURCE_CS, the key keeps its upper case and must match the resource
        /// entry character for character.
        /// </summary>
        internal static string WINDOWTITLE => ResourceManager.GetString("WINDOWTITLE", Culture);

        /// <summary>
        /// Adding a text takes both a new entry in the resource file and a property here passing
        /// the same key string; nothing checks at compile time that the two agree.
        /// </summary>
        internal static string WarningTitle => ResourceManager.GetString("WarningTitle", Culture);
    }
}
