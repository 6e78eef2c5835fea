// The part's string resources (Resources.resx beside this file).
using System.Globalization;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties
{
    internal static class Resources
    {
        private static System.Resources.ResourceManager resourceManager;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get { return resourceManager ?? (resourceManager = new System.Resources.ResourceManager("Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string AutoCADIsBusy => ResourceManager.GetString("AutoCADIsBusy", Culture);

        internal static string DrawingOfDisplayModelFailed => ResourceManager.GetString("DrawingOfDisplayModelFailed", Culture);

        internal static string GraphicsGenerationFailed => ResourceManager.GetString("GraphicsGenerationFailed", Culture);

        internal static string GraphicsGenerationFailedUnknown => ResourceManager.GetString("GraphicsGenerationFailedUnknown", Culture);

        internal static string Help_GGAdvancedSettingsForm => ResourceManager.GetString("Help_GGAdvancedSettingsForm", Culture);

        internal static string Help_GraphicGenerationForm => ResourceManager.GetString("Help_GraphicGenerationForm", Culture);

        internal static string acceptPublicViewportChanges => ResourceManager.GetString("acceptPublicViewportChanges", Culture);

        internal static string chooseCenterPoint => ResourceManager.GetString("chooseCenterPoint", Culture);

        internal static string chooseFirstEdge => ResourceManager.GetString("chooseFirstEdge", Culture);

        internal static string choosePolygon => ResourceManager.GetString("choosePolygon", Culture);

        internal static string chooseSecondEdge => ResourceManager.GetString("chooseSecondEdge", Culture);

        internal static string convertingBetweenDocsNotPossible => ResourceManager.GetString("convertingBetweenDocsNotPossible", Culture);

        internal static string createViewport => ResourceManager.GetString("createViewport", Culture);

        internal static string deleteViewport => ResourceManager.GetString("deleteViewport", Culture);

        internal static string documentNotCorrectlyRegistered => ResourceManager.GetString("documentNotCorrectlyRegistered", Culture);

        internal static string enterNewCoordinates => ResourceManager.GetString("enterNewCoordinates", Culture);

        internal static string generateGraphicsFor => ResourceManager.GetString("generateGraphicsFor", Culture);

        internal static string invalidViewport => ResourceManager.GetString("invalidViewport", Culture);

        internal static string invalidViewportCoordinates => ResourceManager.GetString("invalidViewportCoordinates", Culture);

        internal static string invalidViewportGeometry => ResourceManager.GetString("invalidViewportGeometry", Culture);

        internal static string invalidViewportSystem => ResourceManager.GetString("invalidViewportSystem", Culture);

        internal static string msgGeometryCsConversionNotSupported => ResourceManager.GetString("msgGeometryCsConversionNotSupported", Culture);

        internal static string nameViewport => ResourceManager.GetString("nameViewport", Culture);

        internal static string newNameViewport => ResourceManager.GetString("newNameViewport", Culture);

        internal static string noAdmin => ResourceManager.GetString("noAdmin", Culture);

        internal static string noExplorerGroupConfigured => ResourceManager.GetString("noExplorerGroupConfigured", Culture);

        internal static string noTabViewportSelected => ResourceManager.GetString("noTabViewportSelected", Culture);

        internal static string noValidNumber => ResourceManager.GetString("noValidNumber", Culture);

        internal static string noValidPositiveNumber => ResourceManager.GetString("noValidPositiveNumber", Culture);

        internal static string notYetNamed => ResourceManager.GetString("notYetNamed", Culture);

        internal static string openWorkspaceFirst => ResourceManager.GetString("openWorkspaceFirst", Culture);

        internal static string performGraphicsGeneration => ResourceManager.GetString("performGraphicsGeneration", Culture);

        internal static string privateWord => ResourceManager.GetString("privateWord", Culture);

        internal static string publicWord => ResourceManager.GetString("publicWord", Culture);

        internal static string reallyMakePublic => ResourceManager.GetString("reallyMakePublic", Culture);

        internal static string renameViewport => ResourceManager.GetString("renameViewport", Culture);

        internal static string renderingResourcesError => ResourceManager.GetString("renderingResourcesError", Culture);

        internal static string restartApplication => ResourceManager.GetString("restartApplication", Culture);

        internal static string selectCreateViewportFirst => ResourceManager.GetString("selectCreateViewportFirst", Culture);

        internal static string spatialMaskInvalid => ResourceManager.GetString("spatialMaskInvalid", Culture);

        internal static string titleError => ResourceManager.GetString("titleError", Culture);

        internal static string titleInformation => ResourceManager.GetString("titleInformation", Culture);

        internal static string titleQuestion => ResourceManager.GetString("titleQuestion", Culture);

        internal static string titleWarning => ResourceManager.GetString("titleWarning", Culture);

        internal static string unknownViewport => ResourceManager.GetString("unknownViewport", Culture);

        internal static string unknownViewportSystem => ResourceManager.GetString("unknownViewportSystem", Culture);

        internal static string unnamed => ResourceManager.GetString("unnamed", Culture);

        internal static string viewportCoordinatesInvalid => ResourceManager.GetString("viewportCoordinatesInvalid", Culture);

        internal static string viewportNameTooLongShorten => ResourceManager.GetString("viewportNameTooLongShorten", Culture);

        internal static string viewportNotFound => ResourceManager.GetString("viewportNotFound", Culture);

        internal static string viewportToSaveNotFound => ResourceManager.GetString("viewportToSaveNotFound", Culture);

        internal static string viewportUsedForGraphicGeneration => ResourceManager.GetString("viewportUsedForGraphicGeneration", Culture);

        internal static string viewportWithSameAlreadyExists => ResourceManager.GetString("viewportWithSameAlreadyExists", Culture);
    }
}
