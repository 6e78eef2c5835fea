// Stand-in for the framework's display settings (real start code): read from the program's config file ("DisplayModelRepository", relative to the program folder; made when missing), kept in memory.
using System.Configuration;
using System.IO;
using Autodesk.Map.IM.Forms.Init;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Display.Settings
{
    public class DisplaySettings : ISettings
    {
        public string RepositoryPath { get; set; } = Directory.CreateDirectory(StartSettings.ResolvePath(ConfigurationManager.AppSettings["DisplayModelRepository"] ?? "DisplayModels")).FullName;

        public string PathPointTemplate { get; set; } = string.Empty;

        public string PathLabelTemplate { get; set; } = string.Empty;

        public string PathLineTemplate { get; set; } = string.Empty;

        public string PathPolygonTemplate { get; set; } = string.Empty;

        public string PathCollectionTemplate { get; set; } = string.Empty;

        public bool UseAnnotationForLabelFeatureClasses { get; set; }

        public bool Timing { get; set; }

        public DrawingOptionsTypes DrawingOptions { get; set; } = DrawingOptionsTypes.NotSaved;

        public bool IsCompatible(IService service) => true;

        public void RegisterRequiredServices()
        {
        }

        public void Dispose()
        {
        }
    }
}
