// Stand-in for the framework's notice that a map place holder's capture changed.
using System;

namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotMapCaptureUpdatedEventArgs : EventArgs
    {
        public PlotMapCaptureUpdatedEventArgs(IPlotMap plotEntity)
        {
            PlotEntity = plotEntity;
        }

        public IPlotMap PlotEntity { get; }
    }
}
