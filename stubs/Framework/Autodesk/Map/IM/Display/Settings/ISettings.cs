// Stand-in for the framework's display settings service: the display model repository folder and the layer style templates.
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Display.Settings
{
    public interface ISettings : IService
    {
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

        /// <summary>How graphics generation treats the drawings already open.</summary>
        DrawingOptionsTypes DrawingOptions { get; set; }
    }
}
