using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Gis.Map.Platform;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// A DocumentFactory for creating IMapDocument instances.
    /// </summary>
    public static class DocumentFactory
    {
        /// <summary>
        /// Creates a new <see cref="IDocument"/>.
        /// </summary>
        /// <param name="graphicsGenerator">The <see cref="IGraphicsGenerator" /> that was used to generate the <see cref="IDocument.DisplayModelMap" />.</param>
        /// <param name="displayModelMap">The <see cref="IDisplayModelMap" />  based upon which the <see cref="IDocument"/> is to be created.</param>
        /// <param name="workspace">The Workspace this IDocument engages in.</param>
        /// <returns>The created <see cref="IDocument"/>.</returns>
        public static IDocument Create( IGraphicsGenerator graphicsGenerator, IDisplayModelMap displayModelMap, string workspace)
        {
            // Opens a new template drawing, which may throw GraphicsGenerationException if AutoCAD
            // fails to open it.
            return new MapDocument(graphicsGenerator, displayModelMap, workspace);
        }

        /// <summary>
        /// Creates a new <see cref="IDocument"/> for an existing AutoCAD drawing.
        /// </summary>
        /// <param name="graphicsGenerator">The <see cref="IGraphicsGenerator" /> that was used to generate the AutoCAD drawing.</param>
        /// <param name="acadDocument">The AutoCAD document to be managed.</param>
        /// <param name="displayModelMap">The <see cref="IDisplayModelMap" /> upon which the <see cref="IDocument"/> is to be created.</param>
        /// <param name="workspace">The workspace that the client is currently in.</param>
        /// <returns>The requested <see cref="IDocument"/>.</returns>
        public static IDocument CreateForExistingAutoCADDocument(IGraphicsGenerator graphicsGenerator,
                                                                    Autodesk.AutoCAD.ApplicationServices.Document acadDocument, 
                                                                    IDisplayModelMap displayModelMap,
                                                                    System.Drawing.Rectangle mdiClientWindowRectangle,
                                                                    string workspace,
                                                                    bool resizeDmMapToDocument)
        {
            // The AcMapMap is whatever CurrentMap returns for this drawing; that value must not be
            // null, because the constructor subscribes to its LayerRemoved event.
            return new MapDocument(graphicsGenerator, acadDocument, displayModelMap, CurrentMap.Get(acadDocument), mdiClientWindowRectangle, workspace, resizeDmMapToDocument);
        }
    }
}
