// Stand-in for the framework's plot library of a document: the group tree with templates and plots, in memory; feature ids counted per library.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotLibrary : IPlotLibrary
    {
        private readonly List<PlotGroup> roots = new List<PlotGroup>();
        private long lastFid;

        internal PlotLibrary(PlotConnection connection)
        {
            Connection = connection;
        }

        internal PlotConnection Connection { get; }

        public IPlotGroup Root
        {
            get
            {
                if (roots.Count == 0)
                    throw new LibraryItemRootMissingException();
                if (roots.Count > 1)
                    throw new LibraryItemRootDuplicateException();
                return roots[0];
            }
        }

        public IPlotGroup InitializeRootGroup()
        {
            var root = new PlotGroup(this, null, "Root", false);
            roots.Add(root);
            return root;
        }

        public IEnumerable<IPlot> GetTemporaryInstances()
        {
            return roots.SelectMany(r => r.AllItems()).OfType<PlotInstance>().Where(p => p.IsTemporary).ToList();
        }

        public void DeleteTemporaryInstances()
        {
            foreach (PlotInstance plot in GetTemporaryInstances().Cast<PlotInstance>())
                ((PlotGroup)plot.ParentGroup).Items.Remove(plot);
        }

        public event EventHandler<PlotMapCaptureUpdatedEventArgs> PlotMapCaptureUpdated;

        internal void OnPlotMapCaptureUpdated(PlotMap plotMap)
        {
            PlotMapCaptureUpdated?.Invoke(this, new PlotMapCaptureUpdatedEventArgs(plotMap));
        }

        /// <summary>A new feature of the plot feature class with the next feature id.</summary>
        internal Feature NewFeature(string featureClassName)
        {
            FeatureClass featureClass = Connection.Connection.FeatureClasses[featureClassName] ?? new FeatureClass(Connection.Connection, featureClassName);
            return new Feature(featureClass, ++lastFid, null);
        }
    }
}
