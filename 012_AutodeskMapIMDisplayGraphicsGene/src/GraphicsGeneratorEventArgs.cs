using System;
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Event data of the graphics generator about a display model.
    /// </summary>
    public class GraphicsGeneratorEventArgs : EventArgs
    {
        public GraphicsGeneratorEventArgs(IDisplayModel displayModel)
        {
            DisplayModel = displayModel;
        }

        public IDisplayModel DisplayModel { get; }
    }
}
