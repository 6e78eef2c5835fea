/*
 * Converts a GML Curve to a single line string and back. Reading uses GmlHelperConverting to turn
 * each segments block into points and to clean the result, which needs the settings tolerance.
 * Writing splits the line into curve properties and moves the segments of each one into a single
 * Curve.
 */
using System.Runtime.CompilerServices;
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
	internal class GmlCurveConverting : IGmlConverting
	{
		public Geometry ConvertToGeometry(object gmlGeometry)
		{
            var gmlCurve = gmlGeometry as CurveType;
            // All segments blocks are read, in document order, and joined into one line.
            var lineStringBuilder = new LineStringBuilder();
            for (int i = 0; i < gmlCurve.GetsegmentsCount(); i++)
            {
                lineStringBuilder.AddLineStringSegment(GmlHelperConverting.ConvertCurveSegmentArrayProperty(gmlCurve.GetsegmentsAt(i)));
            }
            return GmlHelperConverting.GetCleanedLineString(lineStringBuilder.LineString);
        }

		public object ConvertFromGeometry(Geometry tbGeometry)
		{
            var lineString = tbGeometry as LineString;
            var gmlCurve = new CurveType();
            var curvePropertyMembers = GmlHelperConverting.ConvertLineString(lineString);
            // Only the segments are taken from each member, so the member curves themselves do not
            // appear in the output.
            foreach (CurvePropertyType curvePropertyMember in curvePropertyMembers)
            {
                var segments = curvePropertyMember.Curve.Getsegments();
                gmlCurve.Addsegments( segments );
            }
            return gmlCurve;
		}
	}
}
