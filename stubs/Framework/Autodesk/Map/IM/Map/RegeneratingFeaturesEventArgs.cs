// Stand-in for the framework's event data before the map redraws changed features: the connection and, by class id, the features to redraw; handlers may add or take out features.
using System;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Map
{
    public class RegeneratingFeaturesEventArgs : EventArgs
    {
        public RegeneratingFeaturesEventArgs(TBConnection connection)
        {
            Connection = connection;
        }

        public TBConnection Connection { get; }

        /// <summary>The changed features, ids by class id.</summary>
        public MultiHashMap<long, long, HashSet<long>> FeatureMapForRegeneration { get; } = new MultiHashMap<long, long, HashSet<long>>(ContainerManipulators.HashSetManipulator<long>.Instance);

        /// <summary>Features to redraw beside the changed ones, ids by class id.</summary>
        public MultiHashMap<long, long, HashSet<long>> AdditionalFeatureMapForRegeneration { get; } = new MultiHashMap<long, long, HashSet<long>>(ContainerManipulators.HashSetManipulator<long>.Instance);
    }
}
