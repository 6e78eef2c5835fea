// Stand-in for the framework's parts of a map place holder's capture: which of its settings are defined; combinable.
using System;

namespace Autodesk.Map.IM.Plot.Data
{
    [Flags]
    public enum CaptureDefinitions
    {
        Connection = 1,
        PlotCapture = 2,
        WorldCapture = 4,
        Scale = 8,
        Mapping = 16,
        Filter = 32,
        DisplayModelMapMask = 64,
        /// <summary>Everything but the display model.</summary>
        AllParameter = Connection | PlotCapture | WorldCapture | Scale | Mapping,
        All = AllParameter | DisplayModelMapMask
    }
}
