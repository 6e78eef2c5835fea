// Stand-in for the framework's plot library of a document: its group tree and temporary plots.
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotLibrary
    {
        /// <summary>The root group; no root throws <see cref="LibraryItemRootMissingException"/>, several <see cref="LibraryItemRootDuplicateException"/>.</summary>
        IPlotGroup Root { get; }

        /// <summary>Makes the root group of an empty library.</summary>
        IPlotGroup InitializeRootGroup();

        IEnumerable<IPlot> GetTemporaryInstances();

        void DeleteTemporaryInstances();

        /// <summary>Raised when a map place holder's capture changed.</summary>
        event EventHandler<PlotMapCaptureUpdatedEventArgs> PlotMapCaptureUpdated;
    }
}
