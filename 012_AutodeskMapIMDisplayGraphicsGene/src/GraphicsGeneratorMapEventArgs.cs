using System;
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Event data of the graphics generator about a display model map being drawn.
    /// </summary>
    public class GraphicsGeneratorMapEventArgs : EventArgs
    {
        public GraphicsGeneratorMapEventArgs(IDisplayModelMap displayModelMap)
        {
            DisplayModelMap = displayModelMap;
        }

        public IDisplayModelMap DisplayModelMap { get; }
    }
}
