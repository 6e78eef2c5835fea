// Stand-in for the map platform's link of a layout viewport to the map it shows, with the map layers hidden in it.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapMapViewport
    {
        private static readonly Dictionary<ObjectId, AcMapMapViewport> viewports = new Dictionary<ObjectId, AcMapMapViewport>();

        private AcMapMapViewport(AcMapMap map)
        {
            AssociatedMap = map;
        }

        public AcMapMap AssociatedMap { get; set; }

        /// <summary>The qualified names of the map layers not shown in the viewport.</summary>
        public List<string> HiddenLayers { get; set; } = new List<string>();

        /// <summary>The link of the viewport; null when the viewport shows no map.</summary>
        public static AcMapMapViewport GetInstance(ObjectId viewportId)
        {
            lock (viewports)
            {
                AcMapMapViewport viewport;
                return viewports.TryGetValue(viewportId, out viewport) ? viewport : null;
            }
        }

        internal static void Associate(ObjectId viewportId, AcMapMap map)
        {
            lock (viewports)
            {
                AcMapMapViewport viewport;
                if (viewports.TryGetValue(viewportId, out viewport))
                    viewport.AssociatedMap = map;
                else
                    viewports.Add(viewportId, new AcMapMapViewport(map));
            }
        }
    }
}
