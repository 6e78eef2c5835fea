using System;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// A document that shows a display model map in a CAD drawing, through the drawing's map.
    /// </summary>
    public interface IMapDocument : IDocument, IDisposable
    {
        /// <summary>The map of the drawing that the display model map is drawn into.</summary>
        AcMapMap AssociatedMap { get; }

        /// <summary>The drawing; null once it is closed.</summary>
        Autodesk.AutoCAD.ApplicationServices.Document AutoCadDocument { get; }

        /// <summary>The drawing's name; empty once it is closed.</summary>
        string AutoCadDrawingName { get; }

        void AddLayer(IMapDocumentLayer mapDocumentLayer);

        /// <summary>The document layer drawn for the display model map layer; null when none is.</summary>
        IMapDocumentLayer GetAssociatedLayer(IDisplayModelMapLayer displayModelMapLayer);

        /// <summary>Writes the display model's and the map's names into the drawing's user data.</summary>
        void AddUserDataToAutoCADDocument();

        void UnHookEvents();
    }
}
