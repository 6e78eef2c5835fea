/*
 * Converts between CAD entities and the geometry model in both directions. Entities covered are
 * bulged and 3D polylines, points and MPolygons; the model side is LineString, Polygon and Point,
 * whose LinePoints mark arc start, middle and end. Converters come from the factory or from
 * Converter directly. MakePolyline builds a polyline from flat x, y, bulge triples, and
 * AssertPoint compares computed coordinates within tolerance. The tests also cover null, unknown
 * and three-dimensional requests, and the bulge-to-arc-point calculation.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.GeometryConverter.API;
using Autodesk.Map.IM.GeometryConverter.AutoCAD;
using Autodesk.Map.IM.GeometryConverter.Factory;
using Autodesk.Map.IM.Graphic;
using Xunit;
using Polygon = Autodesk.Map.IM.Graphic.Polygon;

namespace Tests.AcadGeometryConverter
{
    public class ConverterTests
    {
        /// <summary>
        /// Reads the values in triples of x, y, bulge, and each vertex's index is i / 3. For
        /// example, 0,0,1, 2,0,0 gives vertex 0 at (0,0) with bulge 1 and vertex 1 at (2,0).
        /// </summary>
        private static Polyline MakePolyline(bool closed, params double[] xyBulge)
        {
            var polyline = new Polyline();
            for (int i = 0; i < xyBulge.Length; i += 3)
            {
                polyline.AddVertexAt(i / 3, new Point2d(xyBulge[i], xyBulge[i + 1]), xyBulge[i + 2], 0, 0);
            }
            polyline.Closed = closed;
            return polyline;
        }

        private static void AssertPoint(LinePoint point, double x, double y, Interpretations interpretation)
        {
            // Coordinates are compared to 9 decimals because arc points are computed values.
            Assert.Equal(x, point.X, 9);
            Assert.Equal(y, point.Y, 9);
            Assert.Equal(interpretation, point.Interpretation);
        }

        [Fact]
        public void BulgedPolylineBecomesLineStringWithArcPoints()
        {
            IConverter converter = GeometryConverterFactory.Instance.CreateConverter(GeometryConverterFactory.ConverterType.MgConverter);
            // Bulge 1 on (0,0)→(2,0) is a half circle, giving ArcStart (0,0), the middle Arc point
            // (1,-1) and ArcEnd (2,0); the straight segment to (4,0) adds one plain point.
            var line = (LineString)converter.ConvertFrom(MakePolyline(false, 0, 0, 1, 2, 0, 0, 4, 0, 0));
            Assert.Equal(4, line.Count);
            AssertPoint(line[0], 0, 0, Interpretations.ArcStart);
            AssertPoint(line[1], 1, -1, Interpretations.Arc);
            AssertPoint(line[2], 2, 0, Interpretations.ArcEnd);
            AssertPoint(line[3], 4, 0, Interpretations.None);

            // the bulge of an open polyline's last vertex draws no arc back to the start
            line = (LineString)converter.ConvertFrom(MakePolyline(false, 0, 0, 0, 2, 0, 0, 4, 0, 1));
            // With every bulge on the open path zero, the result is three plain points.
            Assert.Equal(3, line.Count);
            AssertPoint(line[2], 4, 0, Interpretations.None);
        }

        [Fact]
        public void ClosedPolylinesBecomeClosedPolygons()
        {
            IConverter converter = GeometryConverterFactory.Instance.GetConverter(GeometryConverterFactory.ConverterType.Geometry);
            // The square's four vertices become five points, with the first repeated at the end to
            // close the ring.
            var square = (Polygon)converter.ConvertFrom(MakePolyline(true, 0, 0, 0, 2, 0, 0, 2, 2, 0, 0, 2, 0), typeof(Polygon));
            Assert.Equal(5, square.Count);
            AssertPoint(square[4], 0, 0, Interpretations.None);

            // two arcs in a row: the second arc's start is the first one's end, the closing arc ends on vertex 0
            var circle = (Polygon)converter.ConvertFrom(MakePolyline(true, 0, 0, 1, 2, 0, 1), typeof(Polygon));
            Assert.Equal(5, circle.Count);
            AssertPoint(circle[2], 2, 0, Interpretations.ArcStart);
            AssertPoint(circle[3], 1, 1, Interpretations.Arc);
            AssertPoint(circle[4], 0, 0, Interpretations.ArcEnd);

            var points = new Point3dCollection(new[] { new Point3d(0, 0, 1), new Point3d(2, 0, 2), new Point3d(2, 2, 3) });
            // Z is kept: three vertices plus a repeat of the first, so point 3 carries the first
            // vertex's Z of 1.
            var triangle = (Polygon)converter.ConvertFrom(new Polyline3d(Poly3dType.SimplePoly, points, true), typeof(Polygon));
            Assert.Equal(4, triangle.Count);
            Assert.Equal(2, triangle[1].Z);
            Assert.Equal(1, triangle[3].Z);
        }

        [Fact]
        public void PointEntityBecomesPointAtItsPosition()
        {
            IConverter converter = GeometryConverterFactory.Instance.GetConverter(GeometryConverterFactory.ConverterType.Geometry);
            var point = (Point)converter.ConvertFrom(new DBPoint { Position = new Point3d(150, 50, 2) });
            Assert.Equal(new[] { 150.0, 50, 2 }, new[] { point.X, point.Y, point.Z });
        }

        [Fact]
        public void EntityConversionRejectsWhatItCannotConvert()
        {
            var converter = new Converter();
            Assert.Throws<ArgumentNullException>(() => converter.ConvertFrom(null));
            // A null target type throws just as a null entity does.
            Assert.Throws<ArgumentNullException>(() => converter.ConvertFrom(new Polyline(), null));
            Assert.Null(converter.ConvertFrom("not an entity"));
            Assert.False(converter.CanConvertFrom(new MPolygon()));
            Assert.Null(converter.ConvertFrom(new MPolygon(), typeof(Polygon)));
            // An empty polyline is of a convertible type, yet its conversion throws
            // ConversionException rather than returning null.
            Assert.Throws<ConversionException>(() => converter.ConvertFrom(new Polyline()));
        }

        [Fact]
        public void LineStringBecomesPolylineWithBulges()
        {
            var line = new LineString();
            line.Add(new LinePoint(0, 0, Interpretations.ArcStart));
            line.Add(new LinePoint(1, -1, Interpretations.Arc));
            line.Add(new LinePoint(2, 0, Interpretations.ArcEnd));
            line.Add(new LinePoint(4, 0));
            IConverter converter = GeometryConverterFactory.Instance.CreateConverter(GeometryConverterFactory.ConverterType.ACAD);

            // The arc's start, middle and end collapse into one vertex with bulge 1 followed by
            // the arc's end, so four points give three vertices.
            var polyline = (Polyline)converter.ConvertTo(line);

            Assert.Equal(3, polyline.NumberOfVertices);
            Assert.Equal(1, polyline.GetBulgeAt(0), 9);
            Assert.Equal(0, polyline.GetBulgeAt(1));
            Assert.Equal(4, polyline.GetPoint3dAt(2).X);
            Assert.False(polyline.Closed);
        }

        [Fact]
        public void PolygonBecomesClosedPolylineOrMPolygonWithHoles()
        {
            var polygon = new Polygon(new[] { new LinePoint(0, 0), new LinePoint(4, 0), new LinePoint(4, 4), new LinePoint(0, 0) });
            polygon.AddHoleUnsafe(new Polygon(new[] { new LinePoint(1, 1), new LinePoint(2, 1), new LinePoint(2, 2), new LinePoint(1, 1) }));
            var converter = new Converter();

            // The polyline drops the repeated closing point, so the four ring points give three
            // vertices, and Closed is set.
            var polyline = (Polyline)converter.ConvertTo(polygon, typeof(Polyline), Dimensionality.Two_Dim);
            Assert.True(polyline.Closed);
            Assert.Equal(3, polyline.NumberOfVertices);

            // The MPolygon keeps the outer ring and the hole as two loops, and the hole loop holds
            // all four of its points.
            var mPolygon = (MPolygon)converter.ConvertTo(polygon, typeof(MPolygon));
            Assert.Equal(2, mPolygon.NumMPolygonLoops);
            Assert.Equal(4, mPolygon.GetMPolygonLoopAt(1).Count);
            Assert.Equal(2, mPolygon.GetMPolygonLoopAt(1)[1].Vertex.X);
            Assert.Equal("Solid", mPolygon.PatternName);

            var polyline3d = (Polyline3d)converter.ConvertTo(polygon, typeof(Polyline3d));
            // A closed polyline with three vertices has parameters running from 0 to 3.
            Assert.Equal(3, polyline3d.EndParam);
        }

        [Fact]
        public void OnlyTwoDimensionalOutputOfKnownTypesIsMade()
        {
            var converter = new Converter();
            var line = new LineString(new[] { new LinePoint(0, 0), new LinePoint(1, 0) });
            // Three-dimensional output is refused by returning null, and CanConvertTo agrees with
            // that.
            Assert.Null(converter.ConvertTo(line, typeof(Polyline), Dimensionality.Three_Dim));
            Assert.False(converter.CanConvertTo(line, typeof(Polyline), Dimensionality.Three_Dim));
            Assert.Null(converter.ConvertTo(line, typeof(MPolygon)));
            // A point has no CAD output here and gives null.
            Assert.Null(converter.ConvertTo(new Point(1, 2)));
            Assert.Throws<ArgumentNullException>(() => converter.ConvertTo(null, typeof(Polyline)));
        }

        [Fact]
        public void BulgeOfOneOverTwoUnitChordGivesPointOneUnitBelow()
        {
            // For chord (0,0)→(2,0), bulge 1 (the tangent of a quarter of the included angle)
            // means a 180° arc of radius 1. Its midpoint lies 1 from the chord, on the side that
            // makes the arc counter-clockwise, at (1,-1).
            Point2d point = BulgeConverter.Calculate3rdPoint(new Point2d(0, 0), new Point2d(2, 0), 1);
            Assert.Equal(1, point.X, 9);
            Assert.Equal(-1, point.Y, 9);
        }
    }
}
