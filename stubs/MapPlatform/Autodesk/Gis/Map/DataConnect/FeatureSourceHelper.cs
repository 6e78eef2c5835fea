// Stand-in for the map platform's feature source helper: the feature sources (connections) of the active drawing, by name.
using System;
using System.Collections;
using Autodesk.Gis.Map.Platform;
using OSGeo.MapGuide;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Gis.Map.DataConnect
{
    public static class FeatureSourceHelper
    {
        private const string UriPrefix = "Library://";
        private const string UriSuffix = ".FeatureSource";

        /// <summary>The feature sources of the active drawing; null without one.</summary>
        internal static AcMapFeatureSourceManager Manager
        {
            get
            {
                var document = CoreApplication.DocumentManager.MdiActiveDocument;
                return document == null ? null : AcMapFeatureSourceManager.GetInstance(document.Database);
            }
        }

        private static IGWSFeatureSource Find(string name) => Manager?.Find(name);

        /// <summary>The prefix followed by "_" and the lowest number from 1 up whose name is free.</summary>
        public static string GenerateUniqueName(string prefix)
        {
            for (int number = 1; ; number++)
            {
                string name = prefix + "_" + number;
                if (!Contains(name)) return name;
            }
        }

        public static bool IsURIName(string name) =>
            name != null && name.StartsWith(UriPrefix, StringComparison.OrdinalIgnoreCase) && name.EndsWith(UriSuffix, StringComparison.OrdinalIgnoreCase);

        public static string NameForURI(string uri) => new MgResourceIdentifier(uri).Name;

        public static string URIForName(string name) => UriPrefix + name + UriSuffix;

        public static bool Contains(string name) => Find(name) != null;

        public static string ProviderName(string name) => Find(name)?.ProviderName;

        public static bool IsConnected(string name) => Find(name)?.IsConnected == true;

        public static void Disconnect(string name) => Find(name)?.Disconnect();

        /// <summary>The names of the active map's layers that draw from the feature source.</summary>
        public static ArrayList PrimaryLayerSourceNames(string name)
        {
            var names = new ArrayList();
            foreach (MgLayerBase layer in LayerSourceHelper.Layers)
            {
                if (string.Equals(layer.GetFeatureSourceId(), URIForName(name), StringComparison.OrdinalIgnoreCase))
                    names.Add(layer.GetName());
            }
            return names;
        }

        public static bool CanDuplicate(string name) => Contains(name);

        /// <summary>A source that layers still draw from may not go without asking: false, with those layers' names in the list.</summary>
        public static bool CanDelete(string name, ArrayList reasons)
        {
            ArrayList layers = PrimaryLayerSourceNames(name);
            reasons.AddRange(layers);
            return Contains(name) && layers.Count == 0;
        }

        /// <summary>Adds a copy of the source's connection under a new name; the palettes are told of it.</summary>
        public static void PostCmdDuplicate(string name)
        {
            IGWSFeatureSource source = Find(name);
            if (source == null) return;
            IGWSFeatureSource copy = Manager.Create(GenerateUniqueName(source.Name), source.ProviderName, source.IsModelBased);
            foreach (var parameter in source.Parameters)
                copy.Parameters[parameter.Key] = parameter.Value;
            foreach (IDataConnectUI reactor in Manager.Reactors)
                reactor.FeatureSourceAdded(copy.Name);
        }

        /// <summary>Removes the source and the layers that draw from it; the palettes are told of each.</summary>
        public static void PostCmdDelete(string name)
        {
            AcMapFeatureSourceManager manager = Manager;
            if (manager?.Find(name) == null) return;
            foreach (string layerName in PrimaryLayerSourceNames(name))
                LayerSourceHelper.Remove(layerName);
            manager.Remove(name);
        }
    }
}
