using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Reports.SurfaceDefinition
{
    /// <summary>
    /// The vertex definition of a polygon feature: the vertices of its outer ring, each with the
    /// point feature that lies on it.
    /// </summary>
    internal class SurfaceDef
    {
        private readonly TBConnection connection;
        private readonly Feature feature;
        private readonly List<FeatureClass> pointClasses;
        private readonly Polygon polygon;
        private readonly bool reversePoints;

        public SurfaceDef(TBConnection connection, Feature feature, List<FeatureClass> pointClasses, Polygon polygon, bool reversePoints)
        {
            this.connection = connection;
            this.feature = feature;
            this.pointClasses = pointClasses;
            this.polygon = polygon;
            this.reversePoints = reversePoints;
        }

        /// <summary>
        /// Writes the ring's vertices. The closing vertex repeats the first and gets no row; reversed,
        /// the ring keeps its first vertex and runs the other way round.
        /// </summary>
        public void CalculateSurface()
        {
            List<LinePoint> ring = polygon.ToList();
            if (ring.Count > 1 && ring[0].X == ring[ring.Count - 1].X && ring[0].Y == ring[ring.Count - 1].Y)
                ring.RemoveAt(ring.Count - 1);
            if (reversePoints && ring.Count > 1)
                ring.Reverse(1, ring.Count - 1);
            CommonSurfaceSelection.WriteVertices(connection, feature, pointClasses, ring);
        }
    }
}
