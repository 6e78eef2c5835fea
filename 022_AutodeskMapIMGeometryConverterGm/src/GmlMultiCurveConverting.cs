/*
 * Reading turns each curve member into a LineString through the shared helper and cleans it.
 * Writing hands each LineString to one GmlCurveConverting and wraps the Curve it returns in its
 * own curve member. Members keep their order in both directions.
 */
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    /// <summary>
    /// Converts between a GML MultiCurve and a MultiLineString, one curve member per line; each
    /// line is cleaned to the shared tolerance like a single curve.
    /// </summary>
    internal class GmlMultiCurveConverting : IGmlConverting
    {
        /// <summary>
        /// This one converter instance serves every member of every call.
        /// </summary>
        private readonly GmlCurveConverting curveConverting = new GmlCurveConverting();

        public Geometry ConvertToGeometry(object gmlGeometry)
        {
            var gmlMultiCurve = gmlGeometry as MultiCurveType;
            var multiLineString = new MultiLineString();
            for (int i = 0; i < gmlMultiCurve.GetcurveMemberCount(); i++)
            {
                LineString lineString = GmlHelperConverting.ConvertCurveProperty(gmlMultiCurve.GetcurveMemberAt(i));
                multiLineString.Add(GmlHelperConverting.GetCleanedLineString(lineString));
            }
            return multiLineString;
        }

        public object ConvertFromGeometry(Geometry tbGeometry)
        {
            var gmlMultiCurve = new MultiCurveType();
            foreach (LineString lineString in (MultiLineString)tbGeometry)
            {
                var curveMember = new CurvePropertyType();
                // The cast requires the curve converter to return a CurveType for a LineString;
                // any other result throws InvalidCastException.
                curveMember.AddCurve((CurveType)curveConverting.ConvertFromGeometry(lineString));
                gmlMultiCurve.AddcurveMember(curveMember);
            }
            return gmlMultiCurve;
        }
    }
}
