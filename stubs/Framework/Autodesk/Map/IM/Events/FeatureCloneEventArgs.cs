// Stand-in for the framework's event data of cloned features: the originals and their clones, in the same order.
using System;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Events
{
    public class FeatureCloneEventArgs : EventArgs
    {
        public FeatureList OriginalFeatures { get; } = new FeatureList();

        public FeatureList ClonedFeatures { get; } = new FeatureList();
    }
}
