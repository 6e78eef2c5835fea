// Stand-in for the map platform's map layer: the drawing entities that show its features, its edit set and refreshes.
using System.Collections.Generic;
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
