// Stand-in for the map server's map layer: a name, its layer definition, the feature class it shows, its filter and display flags, and the data file it is drawn from while its drawing is open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OSGeo.MapGuide
{
    public class MgLayerBase : MgDisposable
    {
        private static readonly List<MgLayerBase> drawnLayers = new List<MgLayerBase>();
        private string drawnFile;
        private Func<bool> drawn;
        private readonly MgResourceIdentifier layerDefinition;
        private readonly string featureSourceId;
        private readonly string featureClassName;

        public MgLayerBase(string name, MgResourceIdentifier layerDefinition, string featureSourceId, string featureClassName)
        {
            Name = name;
            this.layerDefinition = layerDefinition;
            this.featureSourceId = featureSourceId;
            this.featureClassName = featureClassName;
            LegendLabel = name;
        }

        public string Name { get; set; }

        public string LegendLabel { get; set; }

        public bool Visible { get; set; } = true;

        public bool Selectable { get; set; } = true;

        public bool ExpandInLegend { get; set; }

        /// <summary>The group holding the layer; null for a layer at the top.</summary>
        public MgLayerGroup Group { get; set; }

        /// <summary>The layer's feature filter; empty for none.</summary>
        public string Filter { get; set; } = string.Empty;

        public MgResourceIdentifier LayerDefinition => layerDefinition;

        public string FeatureSourceId => featureSourceId;

        public string GetName() => Name;

        public MgResourceIdentifier GetLayerDefinition() => layerDefinition;

        public string GetFeatureSourceId() => featureSourceId;

        public string GetFeatureClassName() => featureClassName;

        public string FeatureClassName => featureClassName;

        public string GetFilter() => Filter;

        /// <summary>The definition of the class the layer shows; its name is the qualified class name ("Schema:Class").</summary>
        public MgClassDefinition GetClassDefinition() => new MgClassDefinition(featureClassName);

        /// <summary>The stand-in's feature classes keep their geometry in one property of this name.</summary>
        public string GetFeatureGeometryName() => "Geometry";

        /// <summary>Marks the layer drawn from the data file while <paramref name="isDrawn"/> holds (its drawing is open); a null file marks it not drawn.</summary>
        protected void SetDrawnFrom(string file, Func<bool> isDrawn)
        {
            lock (drawnLayers)
            {
                drawnLayers.Remove(this);
                drawnFile = file;
                drawn = isDrawn;
                if (!string.IsNullOrEmpty(file))
                    drawnLayers.Add(this);
            }
        }

        /// <summary>Whether a layer of an open drawing is drawn from the data file.</summary>
        public static bool IsDrawnFrom(string file)
        {
            lock (drawnLayers)
                return drawnLayers.Any(l => l.drawn() && Path.GetFullPath(l.drawnFile) == Path.GetFullPath(file));
        }
    }
}
