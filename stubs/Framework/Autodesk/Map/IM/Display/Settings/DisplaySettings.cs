// Stand-in for the framework's display settings (real start code): read from the program's config file ("DisplayModelRepository", relative to the program folder; made when missing; "DrawingOptions"), kept in memory.
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.IO;
using Autodesk.Map.IM.Forms.Init;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Display.Settings
{
    public class DisplaySettings : ISettings
    {
        /// <summary>Raised by the framework's own graphics generation with these settings (none runs here; the parts' generator raises its own events).</summary>
        public event System.EventHandler GraphicsGenerating;

        public event System.EventHandler GraphicsGenerated;

        public string RepositoryPath { get; set; } = Directory.CreateDirectory(StartSettings.ResolvePath(ConfigurationManager.AppSettings["DisplayModelRepository"] ?? "DisplayModels")).FullName;

        public string PathPointTemplate { get; set; } = string.Empty;

        public string PathLabelTemplate { get; set; } = string.Empty;

        public string PathLineTemplate { get; set; } = string.Empty;

        public string PathPolygonTemplate { get; set; } = string.Empty;

        public string PathCollectionTemplate { get; set; } = string.Empty;

        public bool UseAnnotationForLabelFeatureClasses { get; set; }

        public bool Timing { get; set; }

        public void WriteTiming(bool value) => Timing = value;

        /// <summary>How graphics generation treats the drawings already open (setting "DrawingOptions"); not saved when the setting names none.</summary>
        public DrawingOptionsTypes DrawingOptions { get; set; } = System.Enum.TryParse(ConfigurationManager.AppSettings["DrawingOptions"], out DrawingOptionsTypes saved) ? saved : DrawingOptionsTypes.NotSaved;

        private readonly List<KeyValuePair<string, string>> lastUsed = new List<KeyValuePair<string, string>>();

        public string LastOpenedRepository { get; private set; } = string.Empty;

        public void WriteLastOpenedRepositoryPath(string path) => LastOpenedRepository = path;

        public bool AlwaysReferenceLayers { get; private set; }

        public void WriteAlwaysReferenceLayers(bool value) => AlwaysReferenceLayers = value;

        public IDictionary<string, string> LastUsedDisplayModelDictionary => lastUsed.ToDictionary(entry => entry.Key, entry => entry.Value);

        public void PushLastUsedDisplayModel(string resourceId, string name)
        {
            lastUsed.RemoveAll(entry => entry.Key == resourceId);
            lastUsed.Insert(0, new KeyValuePair<string, string>(resourceId, name));
        }

        public void RemoveLastUsedDisplayModel(string resourceId) => lastUsed.RemoveAll(entry => entry.Key == resourceId);

        public IDictionary<string, KeyValuePair<string, IDictionary<string, KeyValuePair<string, string>>>> DisplayModelMappingToMapDefinition { get; set; }
            = new Dictionary<string, KeyValuePair<string, IDictionary<string, KeyValuePair<string, string>>>>();

        public bool IsCompatible(IService service) => true;

        public void RegisterRequiredServices()
        {
        }

        public void Dispose()
        {
        }
    }
}
