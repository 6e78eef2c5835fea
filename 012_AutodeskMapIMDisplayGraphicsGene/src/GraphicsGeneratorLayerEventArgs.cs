using System;
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Event data of the graphics generator about a display model map layer being drawn.
    /// </summary>
    public class GraphicsGeneratorLayerEventArgs : EventArgs
    {
        public GraphicsGeneratorLayerEventArgs(IDisplayModelMapLayer displayModelMapLayer)
        {
            DisplayModelMapLayer = displayModelMapLayer;
        }

        public IDisplayModelMapLayer DisplayModelMapLayer { get; }
    }
}
