// Stand-in for the map platform's layer source helper: the layers of the active drawing's map and the feature classes they draw.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Gis.Map.Platform;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.DataConnect
{
    public static class LayerSourceHelper
    {
        internal static IEnumerable<MgLayerBase> Layers => (IEnumerable<MgLayerBase>)AcMapMap.GetCurrentMap()?.GetLayers() ?? new MgLayerBase[0];

        private static MgLayerBase Find(string name)
        {
            foreach (MgLayerBase layer in Layers)
                if (layer.GetName() == name) return layer;
            return null;
        }

        public static ArrayList Names
        {
            get
            {
                var names = new ArrayList();
                foreach (MgLayerBase layer in Layers) names.Add(layer.GetName());
                return names;
            }
        }

        /// <summary>The name of the feature source that the layer draws from; null for an unknown layer.</summary>
        public static string FeatureSourceName(string name)
        {
            string id = Find(name)?.GetFeatureSourceId();
            return id == null ? null : FeatureSourceHelper.NameForURI(id);
        }

        /// <summary>The layer's name in the display manager, which is the layer's name.</summary>
        public static string ToDMElementName(string name) => Find(name)?.GetName();

        public static ArrayList NamesUsingFeatureClass(string className) => NamesUsingFeatureClass(className, null);

        /// <summary>The layers that draw the feature class; with a geometry, only those drawing that geometry property.</summary>
        public static ArrayList NamesUsingFeatureClass(string className, string geometryName)
        {
            var names = new ArrayList();
            foreach (MgLayerBase layer in Layers)
            {
                if (layer.GetFeatureClassName() != className) continue;
                if (!string.IsNullOrEmpty(geometryName) && (layer as AcMapLayer)?.GeometryPropertyName != geometryName) continue;
                names.Add(layer.GetName());
            }
            return names;
        }

        /// <summary>Removes the layer from the active map; the palettes are told of it.</summary>
        internal static void Remove(string name)
        {
            MgLayerBase layer = Find(name);
            if (layer == null) return;
            AcMapMap.GetCurrentMap().GetLayers().Remove(layer);
            foreach (IDataConnectUI reactor in FeatureSourceHelper.Manager.Reactors)
                reactor.LayerSourceRemoved(name);
        }
    }
}
