/*
 * Converts a GML CompositeCurve to a single line string and back. Reading runs each curveMember
 * through GmlHelperConverting.ConvertCurveProperty, joins the results in order with a
 * LineStringBuilder, and then cleans the line with the settings tolerance, so
 * GmlConverterSettings.SetVersion must have run first. Writing lets
 * GmlHelperConverting.ConvertLineString split the line into curve properties and adds each one as
 * a curveMember.
 */
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
	internal class GmlCompositeCurveConverting : IGmlConverting
	{
		public Geometry ConvertToGeometry(object gmlGeometry)
		{
			var gmlCompositeCurve = gmlGeometry as CompositeCurveType;
			// A composite with no members gives null, not an empty line string.
			if (gmlCompositeCurve.GetcurveMemberCount() > 0)
			{
				var lineStringBuilder = new LineStringBuilder();
				for ( int i = 0; i < gmlCompositeCurve.GetcurveMemberCount(); i++ )
				{
				    var curveProperty = gmlCompositeCurve.GetcurveMemberAt( i );
				    var lineString = GmlHelperConverting.ConvertCurveProperty(curveProperty);
                    lineStringBuilder.AddLineStringSegment(lineString);
				}
			    return GmlHelperConverting.GetCleanedLineString( lineStringBuilder.LineString );
			}
			return null;
		}

		public object ConvertFromGeometry(Geometry tbGeometry)
		{
			var lineString = tbGeometry as LineString;
			var gmlCompositeCurve = new CompositeCurveType();
            var curvePropertyMembers = GmlHelperConverting.ConvertLineString(lineString);
		    foreach(CurvePropertyType curvePropertyMember in curvePropertyMembers)
                gmlCompositeCurve.AddcurveMember(curvePropertyMember);
			return gmlCompositeCurve;
		}
	}
}
