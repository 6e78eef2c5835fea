// Stand-in for the map platform's map layer: made from a layer definition resource; the drawing entities that show its features, its edit set, read-only state, draw order and refreshes.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapLayer : MgLayerBase
    {
        public AcMapLayer(string name, MgResourceIdentifier layerDefinition, string featureSourceId, string featureClassName)
            : base(name, layerDefinition, featureSourceId, featureClassName)
        {
        }

        private MgResourceService resourceService;
        private bool readOnly;
        private int order;

        /// <summary>
        /// A layer of the layer definition stored in the resource service: its feature source (ResourceId), class
        /// (FeatureName) and filter are read from the definition; it is named after the resource.
        /// </summary>
        public static AcMapLayer Create(MgResourceIdentifier layerDefinition, MgResourceService resourceService)
        {
            XElement definition = XDocument.Parse(resourceService.GetResourceContent(layerDefinition).ToString()).Root;
            string Read(string name) => definition.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            return new AcMapLayer(layerDefinition.Name, layerDefinition, Read("ResourceId"), Read("FeatureName"))
            {
                Filter = Read("Filter") ?? string.Empty,
                resourceService = resourceService
            };
        }

        /// <summary>The layer definition document; empty for a layer not made from a stored definition.</summary>
        public string GetLayerDefinitionXML() => resourceService == null ? string.Empty : resourceService.GetResourceContent(LayerDefinition).ToString();

        /// <summary>The edit mode of the layer's features: 0 edits in the drawing, 1 edits the source directly.</summary>
        public int EditMode { get; set; }

        public void SetLayerReadOnly() => readOnly = true;

        /// <summary>How the layer rotates its features' symbols; null until set.</summary>
        public AcMapLayerOrientationProperties OrientationProperties { get; set; }

        public bool IsLayerReadOnly() => readOnly;

        public int GetOrder() => order;

        public void SetOrder(int value) => order = value;

        /// <summary>The entity drawn for each shown feature, by feature id.</summary>
        /// <summary>The geometry property of the feature class that the layer draws.</summary>
        public string GeometryPropertyName { get; set; }

        public IDictionary<long, ObjectId> FeatureEntities { get; } = new Dictionary<long, ObjectId>();

        /// <summary>The ids of the features checked out for editing.</summary>
        public ICollection<long> EditSet { get; } = new HashSet<long>();

        /// <summary>Number of times the layer was redrawn from its source.</summary>
        public int RefreshCount { get; private set; }

        public void ForceRefresh()
        {
            RefreshCount++;
        }
    }
}
