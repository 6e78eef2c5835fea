using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Services;
using AcadDocument = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// The graphics generator service: draws the maps of a display model into CAD drawings, imports maps from drawings
    /// back into a display model, and regenerates and highlights features in the drawings of the display model.
    /// </summary>
    public interface IGraphicsGenerator : IService
    {
        /// <summary>The display model drawn; setting it keeps the one before as <see cref="PreviousDisplayModel"/>.</summary>
        IDisplayModel DisplayModel { get; set; }

        IDisplayModel PreviousDisplayModel { get; }

        ISettings Settings { get; }

        IDisplayModelRepository DisplayModelRepository { get; }

        /// <summary>The manager of the drawings the display model's maps are drawn into.</summary>
        IDocumentManager DocumentManager { get; }

        bool ShowProgressBar { get; set; }

        /// <summary>Whether a drawing is zoomed to its map's last view (or to its extents) after drawing.</summary>
        bool ZoomAfterDraw { get; set; }

        /// <summary>Whether drawing first takes every layer and group out of the drawing's map.</summary>
        bool DrawToRemoveExistingLayers { get; set; }

        /// <summary>Whether only the layers loaded when a workspace opens are drawn.</summary>
        bool AutoLoadLayersOnly { get; set; }

        /// <summary>The edit mode new layers get (0 or 1); null for the default.</summary>
        int? DocumentEditMode { get; set; }

        /// <summary>Tells which open drawings belong to this generator's application; null for all.</summary>
        Func<AcadDocument, bool> DocumentBelongsToApplication { get; set; }

        /// <summary>Draws the display model as the settings' drawing options say.</summary>
        ICollection<IDocument> Draw();

        ICollection<IDocument> Draw(DrawingOptionsTypes drawingOptions);

        /// <summary>Draws one display model map into the drawing's current map.</summary>
        void DrawMapToDwg(IDisplayModelMap displayModelMap, AcadDocument document);

        /// <summary>
        /// Draws each display model map into a map of its own in the drawing (the first into the current map when
        /// <paramref name="startDrawingInCurrentMap"/>); gives the names of the drawing's maps for each display model map.
        /// </summary>
        MultiHashMap<IDisplayModelMap, string, List<string>> DrawMapsToDwg(ICollection<IDisplayModelMap> displayModelMaps, AcadDocument document, bool startDrawingInCurrentMap);

        /// <summary>A display model of the maps of the active drawing (or of all the application's open drawings); null when none is read.</summary>
        IDisplayModel Import(bool allDocuments);

        /// <summary>As <see cref="Import"/>, with names and resource ids taken over from the example display model.</summary>
        IDisplayModel ImportAndSynchronize(IDisplayModel exampleDisplayModel, bool allDocuments);

        /// <summary>Opens a new drawing from the template.</summary>
        AcadDocument GetTemplateAcadDocument();

        bool DetachDisplayModelDocuments(IDisplayModel displayModel);

        /// <summary>Sets <see cref="DrawToRemoveExistingLayers"/> to <paramref name="prepareRedraw"/> (the drawing is reset before it is drawn) until the result is disposed.</summary>
        IDisposable TemporarilyDrawToRemoveExistingLayers(bool prepareRedraw = true);

        void RegenerateFeatures(FeatureClass featureClass, ICollection<long> fids, bool regenDrawing, IGwsReport report);

        void RegenerateFeatures(IDictionary<FeatureClass, ICollection<long>> features, bool regenDrawing, IGwsReport report);

        void RegenerateModel();

        /// <summary>Selects the connection's selected job in the drawings and refreshes them.</summary>
        void SetJob(TBConnection connection);

        void RefreshGraphics();

        void HighlightFeatures(FeatureClass featureClass, ICollection<long> fids);

        void HighlightFeatures(FeatureClass featureClass, ICollection<long> fids, out BoundingCube bounds);

        void HighlightFeatures(TBConnection connection, ICollection<long> fids);

        void HighlightFeatures(TBConnection connection, ICollection<long> fids, out BoundingCube bounds);

        void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids);

        void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids, out BoundingCube bounds);

        void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids, IGwsReport report);

        void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids, IGwsReport report, out BoundingCube bounds);

        void HighlightFeatures(ICollection<GraphicsGenerationFeatures> features, IGwsReport report);

        void HighlightFeatures(ICollection<GraphicsGenerationFeatures> features, IGwsReport report, out BoundingCube bounds);

        void UnHighlightFeatures(FeatureClass featureClass, ICollection<long> fids);

        void UnHighlightFeatures(TBConnection connection, ICollection<long> fids);

        void UnAllHighlightFeatures(TBConnection connection);

        event EventHandler<GraphicsGeneratorEventArgs> DisplayModelChanged;

        event EventHandler<GraphicsGeneratorEventArgs> Generating;

        event EventHandler<GraphicsGeneratorEventArgs> Generated;

        event EventHandler<GraphicsGeneratorMapEventArgs> MapGenerating;

        event EventHandler<GraphicsGeneratorMapEventArgs> MapGenerated;

        event EventHandler<GraphicsGeneratorLayerEventArgs> LayerGenerating;

        event EventHandler<GraphicsGeneratorLayerEventArgs> LayerGenerated;

        event EventHandler<GraphicsGeneratorEventArgs> FeaturesRegenerating;

        event EventHandler<GraphicsGeneratorEventArgs> FeaturesRegenerated;
    }
}
