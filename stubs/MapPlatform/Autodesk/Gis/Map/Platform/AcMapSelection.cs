// Stand-in for the map platform's selection: selected feature ids by layer, read back with their geometry.
using System.Collections.Generic;
using System.Linq;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapSelection
    {
        private readonly Dictionary<AcMapLayer, List<long>> features = new Dictionary<AcMapLayer, List<long>>();

        internal void Add(AcMapLayer layer, List<long> featureIds)
        {
            features.Add(layer, featureIds);
        }

        public IEnumerable<MgLayerBase> GetLayers() => features.Keys;

        /// <summary>The number of the layer's selected features.</summary>
        public int GetSelectedFeaturesCount(MgLayerBase layer, string className)
        {
            List<long> ids;
            return features.TryGetValue((AcMapLayer)layer, out ids) ? ids.Count : 0;
        }

        /// <summary>The selected features of the layer, each with its geometry under the layer's geometry name and its id as FID.</summary>
        public MgFeatureReader GetSelectedFeatures(MgLayerBase layer, string className, bool mappedOnly)
        {
            var acMapLayer = (AcMapLayer)layer;
            var writer = new MgAgfReaderWriter();
            var rows = new List<MgPropertyCollection>();
            foreach (long id in features[acMapLayer])
            {
                MgGeometry geometry = Interop.AcMapFeatureEntityService.GetGeometry(acMapLayer.FeatureEntities[id]);
                if (geometry == null)
                    continue;
                rows.Add(new MgPropertyCollection { new MgGeometryProperty(layer.GetFeatureGeometryName(), writer.Write(geometry)), new MgInt64Property("FID", id) });
            }
            return new MgFeatureReader(rows);
        }
    }
}
