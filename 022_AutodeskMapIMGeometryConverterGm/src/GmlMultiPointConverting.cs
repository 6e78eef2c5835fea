/*
 * Reading takes the inline Point of each point member, in order, and converts it with one
 * GmlPointConverting. Writing converts each Point to a PointType and wraps it in its own
 * PointPropertyType.
 */
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    /// <summary>
    /// Converts between a GML MultiPoint and a MultiPoint, one point member per point.
    /// </summary>
    internal class GmlMultiPointConverting : IGmlConverting
    {
        private readonly GmlPointConverting pointConverting = new GmlPointConverting();

        public Geometry ConvertToGeometry(object gmlGeometry)
        {
            var gmlMultiPoint = gmlGeometry as MultiPointType;
            var multiPoint = new MultiPoint();
            for (int i = 0; i < gmlMultiPoint.GetpointMemberCount(); i++)
            {
                // Only each member's inline Point is read, and the result must be a Point for the
                // cast to succeed.
                multiPoint.Add((Point)pointConverting.ConvertToGeometry(gmlMultiPoint.GetpointMemberAt(i).Point));
            }
            return multiPoint;
        }

        public object ConvertFromGeometry(Geometry tbGeometry)
        {
            var gmlMultiPoint = new MultiPointType();
            // An empty MultiPoint adds no members, so it yields an empty MultiPointType.
            foreach (Point point in (MultiPoint)tbGeometry)
            {
                var pointMember = new PointPropertyType();
                pointMember.AddPoint((PointType)pointConverting.ConvertFromGeometry(point));
                gmlMultiPoint.AddpointMember(pointMember);
            }
            return gmlMultiPoint;
        }
    }
}
