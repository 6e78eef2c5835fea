/*
 * Tests a GML geometry converter in both directions. GML elements are parsed from short XML
 * strings, wrapped in the converter's structure types, and turned into lines, polygons, points,
 * envelopes and multi-geometries; geometries are also written as GML and read back. Parse binds
 * the gml prefix to the namespace, so each snippet writes a bare GML marker instead of the
 * declaration. Ring and CurveMember only build text that sits inside such a snippet. The converter
 * settings are static: the constructor sets the version before each test, and the settings test
 * clears them, then resets them to that same version.
 */
using System;
using System.Reflection;
using System.Xml;
using Autodesk.Map.IM.GeometryConverter.Gml;
using Autodesk.Map.IM.GeometryConverter.Gml.Exceptions;
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;
using Xunit;

namespace Tests.GmlGeometryConverter
{
    // One class: the converter settings are one instance for the whole process.
    public class GmlGeometryConverterTests
    {
        /// <summary>
        /// The namespace URI that the settings report for the version the constructor sets, as the
        /// settings test checks; Parse binds the gml prefix to it.
        /// </summary>
        private const string Gml = "http://www.opengis.net/gml/3.2";
        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test gets its own
        /// converter while the settings it reads stay shared.
        /// </summary>
        private readonly Autodesk.Map.IM.GeometryConverter.Gml.GmlGeometryConverter converter = new Autodesk.Map.IM.GeometryConverter.Gml.GmlGeometryConverter();

        /// <summary>
        /// Runs before each test, so a test that follows the settings test still finds a version
        /// set, even if that test stopped before restoring one.
        /// </summary>
        public GmlGeometryConverterTests()
        {
            GmlConverterSettings.SetVersion(GmlVersion.Gml320);
        }

        /// <summary>
        /// Every " GML" in the text becomes the namespace declaration, e.g. "&lt;gml:Point GML&gt;"
        /// turns into "&lt;gml:Point xmlns:gml=...&gt;" with the constant. Text without the marker
        /// leaves the prefix unbound, and LoadXml throws.
        /// </summary>
        private static XmlElement Parse(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml.Replace(" GML", $" xmlns:gml=\"{Gml}\""));
            return document.DocumentElement;
        }

        /// <summary>
        /// This helper and CurveMember write the gml prefix without declaring it, so their text
        /// must sit inside a snippet passed to Parse.
        /// </summary>
        private static string Ring(string curves) => $"<gml:Ring>{curves}</gml:Ring>";

        private static string CurveMember(string segments) =>
            $"<gml:curveMember><gml:Curve><gml:segments>{segments}</gml:segments></gml:Curve></gml:curveMember>";

        /// <summary>
        /// Coordinates are compared rounded to 9 decimal places; the interpretation is compared
        /// exactly.
        /// </summary>
        private static void AssertPoint(LinePoint point, double x, double y, Interpretations interpretation)
        {
            Assert.Equal(x, point.X, 9);
            Assert.Equal(y, point.Y, 9);
            Assert.Equal(interpretation, point.Interpretation);
        }

        [Fact]
        public void SettingsThrowUntilAVersionIsSet()
        {
            // Setting the private static field to null returns the settings to their unset state,
            // so Instance throws until a version is set again.
            typeof(GmlConverterSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.Throws<InvalidOperationException>(() => GmlConverterSettings.Instance);
            Assert.Throws<ArgumentException>(() => GmlConverterSettings.SetVersion(GmlVersion.Unknown));

            GmlConverterSettings.SetVersion(GmlVersion.Gml300);
            Assert.Equal("http://www.opengis.net/gml", GmlConverterSettings.Instance.GmlNamespace);
            Assert.Equal(0.0005, GmlConverterSettings.Instance.Tolerance.Distance);
            // Switching back leaves the settings as every other test expects them.
            GmlConverterSettings.SetVersion(GmlVersion.Gml320);
            Assert.Equal(Gml, GmlConverterSettings.Instance.GmlNamespace);
            Assert.Throws<ArgumentNullException>(() => GmlConverterSettings.Instance.Tolerance = null);
        }

        [Fact]
        public void CurveOfLineAndArcBecomesCleanedLineString()
        {
            // Seven positions go in: four in the posList, split by spaces and a line break, and
            // three in the arc. Five are expected out. (1.0001, 0) lies only 0.0001 past (1, 0)
            // and is dropped. (2, 0) ends the line and starts the arc, so it is kept once and
            // flagged ArcStart.
            var curve = new CurveType(Parse("<gml:Curve GML><gml:segments>" +
                "<gml:LineStringSegment><gml:posList>0 0\n 1 0 1.0001 0 2 0</gml:posList></gml:LineStringSegment>" +
                "<gml:Arc><gml:pos>2 0</gml:pos><gml:pos>3 1</gml:pos><gml:pos>4 0</gml:pos></gml:Arc>" +
                "</gml:segments></gml:Curve>"));

            var line = (LineString)converter.ConvertFrom(curve);

            Assert.Equal(5, line.Count);
            AssertPoint(line[1], 1, 0, Interpretations.None);
            AssertPoint(line[2], 2, 0, Interpretations.ArcStart);
            AssertPoint(line[3], 3, 1, Interpretations.ArcMiddle);
            AssertPoint(line[4], 4, 0, Interpretations.ArcEnd);
        }

        [Fact]
        public void CurveOfSeveralSegmentsBlocksReadsThemAll()
        {
            // There are two segments blocks, each holding one line. Their shared point (1, 0)
            // appears once, giving 0 0, 1 0, 1 1.
            var curve = new CurveType(Parse("<gml:Curve GML>" +
                "<gml:segments><gml:LineStringSegment><gml:posList>0 0 1 0</gml:posList></gml:LineStringSegment></gml:segments>" +
                "<gml:segments><gml:LineStringSegment><gml:posList>1 0 1 1</gml:posList></gml:LineStringSegment></gml:segments></gml:Curve>"));

            var line = (LineString)converter.ConvertFrom(curve);

            Assert.Equal(3, line.Count);
            AssertPoint(line[2], 1, 1, Interpretations.None);
        }

        [Fact]
        public void PosListIsReadInItsSrsDimension()
        {
            // With srsDimension 3, the nine numbers form three triples. X and Y come from the
            // first two values of each, so (1, 0, 6) gives the point (1, 0).
            var curve = new CurveType(Parse("<gml:Curve GML><gml:segments><gml:LineStringSegment>" +
                "<gml:posList srsDimension=\"3\">0 0 5 1 0 6 2 1 7</gml:posList></gml:LineStringSegment></gml:segments></gml:Curve>"));

            var line = (LineString)converter.ConvertFrom(curve);

            Assert.Equal(3, line.Count);
            AssertPoint(line[1], 1, 0, Interpretations.None);
            AssertPoint(line[2], 2, 1, Interpretations.None);
        }

        [Fact]
        public void UnreadableCurvesAreRefused()
        {
            // A Circle segment is refused, and the message names its type.
            var circle = new CurveType(Parse("<gml:Curve GML><gml:segments><gml:Circle/></gml:segments></gml:Curve>"));
            var error = Assert.ThrowsAny<GmlGeometryConverterException>(() => converter.ConvertFrom(circle));
            Assert.Equal("The GML geometry type Circle is not supported.", error.Message);

            // Three numbers cannot form whole X Y pairs, so the list is refused as invalid.
            var oddList = new CurveType(Parse("<gml:Curve GML><gml:segments><gml:LineStringSegment><gml:posList>0 0 1</gml:posList></gml:LineStringSegment></gml:segments></gml:Curve>"));
            error = Assert.ThrowsAny<GmlGeometryConverterException>(() => converter.ConvertFrom(oddList));
            Assert.Equal("The GML geometry is not valid.", error.Message);

            // A plain string, not a structure type, is refused as well.
            Assert.ThrowsAny<GmlGeometryConverterException>(() => converter.ConvertFrom("no GML"));
        }

        [Fact]
        public void SurfaceOfClosedRingsBecomesPolygonWithHole()
        {
            // The exterior comes as two curve members meeting at (4, 4). They join into the five
            // points 0 0, 4 0, 4 4, 0 4, 0 0. The interior is one closed ring of four points.
            string exterior = Ring(CurveMember("<gml:LineStringSegment><gml:posList>0 0 4 0 4 4</gml:posList></gml:LineStringSegment>") +
                                   CurveMember("<gml:LineStringSegment><gml:posList>4 4 0 4 0 0</gml:posList></gml:LineStringSegment>"));
            string interior = Ring(CurveMember("<gml:LineStringSegment><gml:posList>1 1 2 1 2 2 1 1</gml:posList></gml:LineStringSegment>"));
            var surface = new SurfaceType(Parse($"<gml:Surface GML><gml:patches><gml:PolygonPatch><gml:exterior>{exterior}</gml:exterior>" +
                                                $"<gml:interior>{interior}</gml:interior></gml:PolygonPatch></gml:patches></gml:Surface>"));

            var polygon = (Polygon)converter.ConvertFrom(surface);

            Assert.Equal(5, polygon.Count);
            AssertPoint(polygon[2], 4, 4, Interpretations.None);
            Assert.Equal(1, polygon.HolesCount);
            Assert.Equal(4, polygon.GetHoleAt(0).Count);

            // This ring ends at (0, 0.0001) instead of at its start (0, 0), and the surface is
            // refused.
            var open = new SurfaceType(Parse("<gml:Surface GML><gml:patches><gml:PolygonPatch><gml:exterior>" +
                Ring(CurveMember("<gml:LineStringSegment><gml:posList>0 0 4 0 4 4 0 0.0001</gml:posList></gml:LineStringSegment>")) +
                "</gml:exterior></gml:PolygonPatch></gml:patches></gml:Surface>"));
            Assert.ThrowsAny<GmlGeometryConverterException>(() => converter.ConvertFrom(open));
        }

        [Fact]
        public void PointEnvelopeAndMultiGeometriesAreRead()
        {
            var point = (Point)converter.ConvertFrom(new PointType(Parse("<gml:Point GML><gml:pos>1.5 2</gml:pos></gml:Point>")));
            Assert.Equal(1.5, point.X);
            Assert.Equal(2, point.Y);

            // The lower and upper corners give the box's minimum and maximum. An envelope without
            // corners gives null.
            var box = (BoundingCube)converter.ConvertFrom(new EnvelopeType(Parse(
                "<gml:Envelope GML><gml:lowerCorner>1 2</gml:lowerCorner><gml:upperCorner>3 4</gml:upperCorner></gml:Envelope>")));
            Assert.Equal(1, box.MinX);
            Assert.Equal(4, box.MaxY);
            Assert.Null(converter.ConvertFrom(new EnvelopeType(Parse("<gml:Envelope GML/>"))));

            var points = (MultiPoint)converter.ConvertFrom(new MultiPointType(Parse(
                "<gml:MultiPoint GML><gml:pointMember><gml:Point><gml:pos>1 2</gml:pos></gml:Point></gml:pointMember>" +
                "<gml:pointMember><gml:Point><gml:pos>3 4</gml:pos></gml:Point></gml:pointMember></gml:MultiPoint>")));
            Assert.Equal(2, points.Count);
            Assert.Equal(3, points[1].X);

            // The composite uses single pos elements instead of a posList. Its two members share
            // (1, 0) and join into three points.
            var composite = (LineString)converter.ConvertFrom(new CompositeCurveType(Parse("<gml:CompositeCurve GML>" +
                CurveMember("<gml:LineStringSegment><gml:pos>0 0</gml:pos><gml:pos>1 0</gml:pos></gml:LineStringSegment>") +
                CurveMember("<gml:LineStringSegment><gml:pos>1 0</gml:pos><gml:pos>1 1</gml:pos></gml:LineStringSegment>") +
                "</gml:CompositeCurve>")));
            Assert.Equal(3, composite.Count);
        }

        [Fact]
        public void GeometryIsWrittenAsGmlAndReadBack()
        {
            // A straight start, an arc of three points, and a straight end of three points.
            var line = new LineString(new[]
            {
                new LinePoint(0, 0), new LinePoint(2, 0, Interpretations.ArcStart), new LinePoint(3, 1, Interpretations.ArcMiddle),
                new LinePoint(4, 0, Interpretations.ArcEnd), new LinePoint(5, 0), new LinePoint(6, 0)
            });

            // Written out, the line splits into three segments: 0 0 to 2 0, the Arc, and 4 0, 5 0,
            // 6 0. The arc's end point starts the last segment, which is why that segment has
            // three positions.
            var curve = (CurveType)converter.ConvertTo(line);

            Assert.Equal(Gml, curve.DomNode.NamespaceURI);
            XmlNodeList segments = curve.Getsegments().DomNode.ChildNodes;
            Assert.Equal(3, segments.Count);
            Assert.Equal("Arc", segments[1].LocalName);
            Assert.Equal(3, new LineStringSegmentType(segments[2]).posCount);
            // Reading it back restores all six points and the arc flags.
            var back = (LineString)converter.ConvertFrom(curve);
            Assert.Equal(6, back.Count);
            AssertPoint(back[3], 4, 0, Interpretations.ArcEnd);

            var polygon = new Polygon(new[] { new LinePoint(0, 0), new LinePoint(4, 0), new LinePoint(4, 4), new LinePoint(0, 0) });
            polygon.AddHoleUnsafe(new Polygon(new[] { new LinePoint(1, 1), new LinePoint(2, 1), new LinePoint(2, 2), new LinePoint(1, 1) }));
            var multiPolygon = new MultiPolygon();
            multiPolygon.Add(polygon);
            // A polygon with one hole comes back through a multi-surface with its four points and
            // its hole.
            var surfaces = (MultiSurfaceType)converter.ConvertTo(multiPolygon);
            var polygonBack = ((MultiPolygon)converter.ConvertFrom(surfaces))[0];
            Assert.Equal(4, polygonBack.Count);
            Assert.Equal(1, polygonBack.HolesCount);

            // The first position written is 1 2, the smaller of the values the cube is built from.
            var envelope = (EnvelopeType)converter.ConvertTo(new BoundingCube(3, 4, 1, 2));
            Assert.Equal("1 2", envelope.GetposAt(0).Value.Value);

            // Asking for a composite curve instead gives one curve member per segment, three here.
            var composite = (CompositeCurveType)converter.ConvertTo(line, typeof(CompositeCurveType));
            Assert.Equal(3, composite.GetcurveMemberCount());
        }

        /// <summary>
        /// A geometry type that the converter has no GML form for.
        /// </summary>
        private class Unknown : Geometry
        {
        }

        [Fact]
        public void GeometryWithoutGmlFormIsRefused()
        {
            // Null converts to null. An unknown geometry type and a null target type each throw.
            Assert.Null(converter.ConvertTo(null));
            Assert.Throws<NotImplementedException>(() => converter.ConvertTo(new Unknown()));
            Assert.Throws<ArgumentNullException>(() => converter.ConvertTo(new Point(1, 2), null));
        }
    }
}
