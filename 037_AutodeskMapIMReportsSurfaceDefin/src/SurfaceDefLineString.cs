using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Reports.SurfaceDefinition
{
    /// <summary>
    /// The vertex definition of a line string feature: its vertices from start to end (end to start
    /// when reversed), each with the point feature that lies on it.
    /// </summary>
    internal class SurfaceDefLineString
    {
        private readonly TBConnection connection;
        private readonly Feature feature;
        private readonly List<FeatureClass> pointClasses;
        private readonly bool reversePoints;

        public SurfaceDefLineString(TBConnection connection, Feature feature, List<FeatureClass> pointClasses, bool reversePoints)
        {
            this.connection = connection;
            this.feature = feature;
            this.pointClasses = pointClasses;
            this.reversePoints = reversePoints;
        }

        public void CalculateLine()
        {
            List<LinePoint> vertices = ((LineString)feature.Geometry).ToList();
            if (reversePoints)
                vertices.Reverse();
            CommonSurfaceSelection.WriteVertices(connection, feature, pointClasses, vertices);
        }
    }
}
