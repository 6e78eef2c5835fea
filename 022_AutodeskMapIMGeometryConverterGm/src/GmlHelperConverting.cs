/*
 * Shared conversion routines for the GML converters. Positions and position lists become 2D
 * points, except that single-value positions become Z-only points. Curve segment arrays become
 * line strings with arc points marked, and ring members are joined into a closed polygon. Lines go
 * back into GML curve members through CurveBuilder. Curve and ring results pass through
 * GetCleanedLineString, which reads the tolerance from GmlConverterSettings.Instance and so throws
 * until SetVersion has been called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Autodesk.Map.IM.Exchange.XmlSpy2008Schema.Types;
using Autodesk.Map.IM.GeometryConverter.Gml.Exceptions;
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.PlaneGeometry;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    class GmlHelperConverting
    {
        #region Convert Position to TBPoint

        /// <summary>
        /// Splits the text on single spaces and keeps the first two values as X and Y; for example,
        /// "10.5 20 3" gives (10.5, 20). Values are parsed with the invariant culture, so the
        /// decimal separator is always a period.
        /// </summary>
        public static LinePoint ConvertPositionToLinePoint(DirectPositionType position)
        {
            string gmlValues = position.Value.Value;
            string[] values = gmlValues.Split(' ');
            LinePoint linePoint = new LinePoint(Convert.ToDouble(values[0], CultureInfo.InvariantCulture), Convert.ToDouble(values[1], CultureInfo.InvariantCulture));
            return linePoint;
        }

        public static IList<LinePoint> ConvertPosListToLinePoints(DirectPositionListType posList)
        {
            string gmlValues = posList.Value.Value;
            // A null separator array splits on any whitespace and empty entries are dropped, so
            // line breaks and repeated spaces between values are accepted.
            string[] strArray = gmlValues.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Each position has as many values as the srsDimension of the posList, or of the
            // nearest element around it that gives one, else two; only its X and Y are used. For
            // example, "1 2 3 4" gives two points and "1 2 3" throws; with srsDimension="3",
            // "1 2 3 4 5 6" gives (1 2) and (4 5).
            XmlNode srsDimension = posList.DomNode.SelectSingleNode("ancestor-or-self::*[@srsDimension][1]/@srsDimension");
            int dimension = srsDimension != null ? Convert.ToInt32(srsDimension.Value, CultureInfo.InvariantCulture) : 2;
            if ( strArray.Length%dimension != 0 )
            {
                throw new GmlGeometryNotValidException();
            }
            var results = new List<LinePoint>();
            for ( int i = 0; i < strArray.Length; i += dimension )
            {
                var linePoint = new LinePoint(Convert.ToDouble(strArray[i], CultureInfo.InvariantCulture), Convert.ToDouble(strArray[i + 1], CultureInfo.InvariantCulture));
                results.Add(linePoint);
            }
            return results;
        }

        /// <summary>
        /// Unlike ConvertPositionToLinePoint, this accepts one to three values. One value gives a
        /// Z-only point with NaN X and Y, so "42" gives (NaN, NaN, 42). Two or three values give X
        /// and Y, and a third value is ignored.
        /// </summary>
        public static Point ConvertPositionToPoint(DirectPositionType position)
        {
            string gmlValues = position.Value.Value;
            string[] values = gmlValues.Split(' ');
            if (values.Length > 3)
            {
                throw new ArgumentException("DirectPositionType may not contain more than 3 coordinates.", nameof(position));
            }
            if (values.Length == 1)
            {
                return new Point(Double.NaN, Double.NaN, Convert.ToDouble(values[0], CultureInfo.InvariantCulture));
            }
            return new Point(Convert.ToDouble(values[0], CultureInfo.InvariantCulture), Convert.ToDouble(values[1], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Inverse of ConvertPositionToPoint. A point whose X and Y are both NaN is written as its
        /// Z alone; any other point is written as "X Y" with Z dropped, so "42" survives a round
        /// trip. Numbers use invariant formatting.
        /// </summary>
        public static DirectPositionType ConvertTBPoint(Point point)
        {
            var gmlPoint = new DirectPositionType();
            string value;
            if (Double.IsNaN(point.X) && Double.IsNaN(point.Y))
            {
                value = point.Z.ToString(NumberFormatInfo.InvariantInfo);
            }
            else
            {
                var sb = new StringBuilder();
                sb.Append(point.X.ToString(NumberFormatInfo.InvariantInfo));
                sb.Append(" ");
                sb.Append(point.Y.ToString(NumberFormatInfo.InvariantInfo));
                value = sb.ToString();
            }
            var schemaStringValue = new SchemaString(value);
            gmlPoint.SetValue(schemaStringValue);
            return gmlPoint;
        }

        #endregion
        #region Conversion of Curves and Lines

        /// <summary>
        /// Returns null when the property holds no curve or the curve has no segments blocks.
        /// Otherwise it copies every vertex of each block, in order, straight into one line string
        /// without using LineStringBuilder.
        /// </summary>
        public static LineString ConvertCurveProperty(CurvePropertyType curveProperty)
        {
		    if ( curveProperty.CurveCount > 0 )
		    {
		        CurveType gmlCurve = curveProperty.Curve;
		        if ( gmlCurve.GetsegmentsCount() > 0 )
		        {
		            var lineString = new LineString();
		            for ( int i = 0; i < gmlCurve.GetsegmentsCount(); i++ )
		            {
		                CurveSegmentArrayPropertyType segments = gmlCurve.GetsegmentsAt( i );
		                LineString lineStringSegment = ConvertCurveSegmentArrayProperty(segments);

		                for ( int j = 0; j < lineStringSegment.Count; j++ )
		                {
				            lineString.Add( lineStringSegment.GetVertexAt( j ) );
		                }
		            }
		            return lineString;
		        }
		    }
		    return null;
		}

		/// <summary>
		/// Walks the child elements of the segments block in document order and joins
		/// LineStringSegment and Arc children through a LineStringBuilder. Any other child, or a
		/// LineStringSegment or Arc whose points it cannot read, raises
		/// GmlGeometryNotSupportedException.
		/// </summary>
		public static LineString ConvertCurveSegmentArrayProperty( CurveSegmentArrayPropertyType curveSegments )
		{            
            // Segment kinds that the schema wrapper counts are rejected by name up front, before
            // any points are read.
            if (curveSegments.CircleCount > 0)
                throw new GmlGeometryNotSupportedException("Circle");
            if (curveSegments.CubicSplineCount > 0)
                throw new GmlGeometryNotSupportedException("CubicSpline");
            if (curveSegments.BezierCount > 0)
                throw new GmlGeometryNotSupportedException("Bezier");
            if (curveSegments.BSplineCount > 0)
                throw new GmlGeometryNotSupportedException("BSpline");
            if (curveSegments.ClothoidCount > 0)
                throw new GmlGeometryNotSupportedException("Clothoid");
            if (curveSegments.GeodesicCount > 0)
                throw new GmlGeometryNotSupportedException("Geodesic");

            var lineStringBuilder = new LineStringBuilder();
		    // Children are matched by local name with case ignored, so neither the namespace
		    // prefix nor letter case matters.
		    foreach (System.Xml.XmlElement xmlSegment in curveSegments.DomNode.ChildNodes)
		    {
                // For LineStringSegment
                if (String.Equals(xmlSegment.LocalName, "LineStringSegment", StringComparison.InvariantCultureIgnoreCase))
                {
                    var lineStringSegmentType = new LineStringSegmentType(xmlSegment);
                    // Two or more pos elements are read one by one. Otherwise a single posList is
                    // used, so a segment with one pos and no posList is rejected.
                    if (lineStringSegmentType.posCount > 1)
                    {
                        for (int j = 0; j < lineStringSegmentType.GetposCount(); j++)
                        {
                            DirectPositionType startPointPos = lineStringSegmentType.GetposAt(j);
                            LinePoint linePoint = ConvertPositionToLinePoint(startPointPos);
                            lineStringBuilder.AddPoint(linePoint);
                        }
                    }
                    else if (lineStringSegmentType.posListCount == 1)
                    {
                        DirectPositionListType posList = lineStringSegmentType.GetposListAt(0);
                        IList<LinePoint> linePoints = ConvertPosListToLinePoints(posList);
                        lineStringBuilder.AddLineStringSegment(linePoints);
                    }
                    else
                    {
                        throw new GmlGeometryNotSupportedException(xmlSegment.LocalName,
                            $"Unable to handle LineStringSegmentType with posCount = {lineStringSegmentType.posCount} and posListCount = {lineStringSegmentType.posListCount}");
                    }
                }
                // For Arc
                else if (String.Equals(xmlSegment.LocalName, "Arc", StringComparison.InvariantCultureIgnoreCase))
                {
                    var arcType = new ArcType(xmlSegment);
                    // An arc needs exactly three pos elements, or one posList whose first three
                    // points become start, middle and end.
                    if (arcType.posCount == 3)
                    {
                        var linePoints = new List<LinePoint>();
                        for (int j = 0; j < 3; j++)
                        {
                            DirectPositionType arcPointPos = arcType.GetposAt(j);
                            LinePoint linePoint = ConvertPositionToLinePoint(arcPointPos);
                            linePoints.Add(linePoint);
                        }
                        // An arc becomes just its three tagged points; no intermediate points are
                        // generated.
                        lineStringBuilder.AddLineStringSegment(DefineArcLineString(linePoints));
                    }
                    else if (arcType.posListCount == 1)
                    {
                        DirectPositionListType posList = arcType.GetposListAt(0);
                        IList<LinePoint> linePoints = ConvertPosListToLinePoints(posList);
                        lineStringBuilder.AddLineStringSegment(DefineArcLineString(linePoints));
                    }
                    else
                    {
                        throw new GmlGeometryNotSupportedException(xmlSegment.LocalName,
                            $"Unable to handle ArcType with posCount = {arcType.posCount} and posListCount = {arcType.posListCount}");
                    }
                }
                else
                {
                    throw new GmlGeometryNotSupportedException(xmlSegment.LocalName);
                }
            }
            return lineStringBuilder.LineString;
		}

	    /// <summary>
	    /// Tags the first three points as ArcStart, ArcMiddle and ArcEnd and ignores any further
	    /// points.
	    /// </summary>
	    private static LineString DefineArcLineString(IList<LinePoint> linePoints)
	    {
	        var lineString = new LineString();
	        for (int i = 0; i < 3; i++ )
	        {
	            LinePoint linePoint = linePoints[i];
	            if (i == 0)
	            {
	                linePoint.Interpretation = Interpretations.ArcStart;
	            }
                else if (i == 1)
                {
                    linePoint.Interpretation = Interpretations.ArcMiddle;
                }
                else if (i == 2)
                {
                    linePoint.Interpretation = Interpretations.ArcEnd;
                }
                lineString.Add(linePoint);
            }
            return lineString;
	    }

	    #endregion
	    #region Conversion of Surface

	    /// <summary>
	    /// Only the first Surface of the property is converted, through GmlSurfaceConverting; a
	    /// property without one gives null.
	    /// </summary>
	    public static Geometry ConvertSurfaceProperty(SurfacePropertyType surfaceProperty)
        {
            if ( surfaceProperty.GetSurfaceCount() > 0 )
            {
                SurfaceType surface = surfaceProperty.GetSurfaceAt(0);
				var surfaceConverting = new GmlSurfaceConverting();
				return surfaceConverting.ConvertToGeometry(surface);
            }
            return null;
        }

		/// <summary>
		/// Joins the ring's curve members with a LineStringBuilder into one outline. A ring without
		/// members gives an empty polygon, not null.
		/// </summary>
		public static Geometry ConvertRingProperty(AbstractRingPropertyType ringProperty)
		{
			var polygon = new Polygon();
			if ( ringProperty.Ring.GetcurveMemberCount() > 0 )
			{
				var lineStringBuilder = new LineStringBuilder();
				for ( int i = 0; i < ringProperty.Ring.GetcurveMemberCount(); i++ )
				{
					CurvePropertyType curveProperty = ringProperty.Ring.GetcurveMemberAt( i );
					LineString lineString = ConvertCurveProperty(curveProperty);
					lineStringBuilder.AddLineStringSegment(lineString);
				}
				LineString polygonLineString = lineStringBuilder.LineString;

				// Closure is tested with exact equality before cleanup. Any gap, however small
				// (such as a start at (0, 0) and an end at (0, 0.0001)), raises
				// GmlGeometryNotValidException, and cleanup can never turn an open ring into an
				// accepted one.
				if ( polygonLineString.StartPoint.X != polygonLineString.EndPoint.X ||
					 polygonLineString.StartPoint.Y != polygonLineString.EndPoint.Y )
				{
                    throw new GmlGeometryNotValidException();
				}

				polygonLineString = GetCleanedLineString(polygonLineString);

				foreach ( LinePoint polygonLinePoint in polygonLineString )
				{
                    polygon.Add( polygonLinePoint );
				}
			}
			return polygon;
		}

        #endregion

        /// <summary>
        /// Writes the polygon outline, converted through ConvertLineString, as the curve members of
        /// one Ring and wraps that in a ring property.
        /// </summary>
        public static AbstractRingPropertyType ConvertPolygon( Polygon polygon )
        {
            var ringProperty = new AbstractRingPropertyType();
            var ring = new RingType();
		    IList<CurvePropertyType> curvePropertyMembers = ConvertLineString(polygon);
		    foreach (CurvePropertyType curvePropertyMember in curvePropertyMembers)
                ring.AddcurveMember(curvePropertyMember);
		    ringProperty.AddRing(ring);
		    return ringProperty;
        }

        /// <summary>
        /// Splitting a line into GML curve members is left to CurveBuilder. The writers for
        /// composite curves, curves and rings all go through here.
        /// </summary>
        public static IList<CurvePropertyType> ConvertLineString(LineString lineString)
        {
            var curveBuilder = new CurveBuilder( lineString );
            return curveBuilder.CurveMembers;
        }

        /// <summary>
        /// Removes redundant points within the configured tolerance by converting through Line2D.
        /// If GetCleanedUp returns null, the input line is returned unchanged.
        /// </summary>
        public static LineString GetCleanedLineString( LineString lineString )
        {
            Line2D linearRing = lineString.ToLine2D();
            Line2D cleanedUp = linearRing.GetCleanedUp(GmlConverterSettings.Instance.Tolerance);
            if ( cleanedUp != null )
            {
                lineString =
                    cleanedUp.ToLineString(
                        GmlConverterSettings.Instance.Tolerance);
            }
            return lineString;
        }
    }
}
