// Stand-in for the framework's display settings service: the display model repository folder and the layer style templates.
using System.Collections.Generic;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Display.Settings
{
    public interface ISettings : IService
    {
        /// <summary>Raised before graphics are generated with these settings, and after.</summary>
        event System.EventHandler GraphicsGenerating;

        event System.EventHandler GraphicsGenerated;

        /// <summary>The folder of the display model repository.</summary>
        string RepositoryPath { get; set; }

        /// <summary>Layer definition files a new layer of a point, label, line, polygon or other class is styled after; none when empty.</summary>
        string PathPointTemplate { get; set; }

        string PathLabelTemplate { get; set; }

        string PathLineTemplate { get; set; }

        string PathPolygonTemplate { get; set; }

        string PathCollectionTemplate { get; set; }

        /// <summary>Whether label classes are drawn as annotation (composite text) rather than as plain labels.</summary>
        bool UseAnnotationForLabelFeatureClasses { get; set; }

        /// <summary>Whether graphics generation writes the time each step took.</summary>
        bool Timing { get; set; }

        void WriteTiming(bool value);

        /// <summary>How graphics generation treats the drawings already open.</summary>
        DrawingOptionsTypes DrawingOptions { get; set; }

        /// <summary>The folder a display model was last opened from; empty when none.</summary>
        string LastOpenedRepository { get; }

        void WriteLastOpenedRepositoryPath(string path);

        /// <summary>Whether layers added from the repository stay references to their files.</summary>
        bool AlwaysReferenceLayers { get; }

        void WriteAlwaysReferenceLayers(bool value);

        /// <summary>The display models used last, most recent first: resource id to name.</summary>
        IDictionary<string, string> LastUsedDisplayModelDictionary { get; }

        /// <summary>Puts the display model first in the last used list (once).</summary>
        void PushLastUsedDisplayModel(string resourceId, string name);

        void RemoveLastUsedDisplayModel(string resourceId);

        /// <summary>Per display model resource id: its name and, per map resource id, the map's name and its published map definition.</summary>
        IDictionary<string, KeyValuePair<string, IDictionary<string, KeyValuePair<string, string>>>> DisplayModelMappingToMapDefinition { get; set; }
    }
}
