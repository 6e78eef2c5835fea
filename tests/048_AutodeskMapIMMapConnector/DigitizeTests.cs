/*
 * Checks the digitizer services that the map connector registers in a NetFixture drawing: which
 * one the framework serves, and how each turns scripted answers into points, lines and polygons.
 * Those services are the command, acquisition, classic and jig digitizers. Each test feeds its
 * answers through net.Answer, one per line. It then calls a Digitize method with the fixture's
 * handle, a prompt, a name such as PIPE and a dimension, and checks the status and coordinates of
 * the result. The classic tests cover the keywords Undo, Bulge, Arc, Radius and Close. The
 * acquisition and jig tests add styling layers and the case of no active drawing.
 */
using System;
using System.Linq;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map.MapServices.DigitizeService;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.MapConnector.ClassicDigitizeService;
using Autodesk.Map.IM.MapConnector.CommandDigitizeService;
using Autodesk.Map.IM.MapConnector.ICEDigitizeService;
using OSGeo.MapGuide;
using Xunit;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.MapConnector
{
    [Collection("Framework start")]
    public class DigitizeTests
    {
        /// <summary>
        /// Looks up the jig digitizer by its full type name in the assembly that holds
        /// ClassicDigitize, then fetches it from the application's services by that type.
        /// </summary>
        private static IDigitizeService Jig(NetFixture net) =>
            (IDigitizeService)net.Application.Services.GetService(typeof(ClassicDigitize).Assembly.GetType("Autodesk.Map.IM.MapConnector.JigDigitizeService.JigDigitize"));

        /// <summary>
        /// Flattens the points to X, Y pairs rounded to 9 decimals, so arc points computed in
        /// floating point compare exactly, e.g. (15, -5) on a half circle.
        /// </summary>
        private static double[] Coordinates(LineString line) => line.SelectMany(p => new[] { Math.Round(p.X, 9), Math.Round(p.Y, 9) }).ToArray();

        [Fact]
        public void PlugInsRegisterTheDigitizersAndTheClassicOneServesTheFramework()
        {
            using (var net = new NetFixture())
            {
                // The classic digitizer is the one returned for IDigitizeService, and the jig
                // digitizer is registered beside it.
                Assert.IsType<ClassicDigitize>(net.Service<IDigitizeService>());
                Assert.NotNull(Jig(net));
                // The console and acquisition digitizers step back when a digitize service exists.
                Assert.Null(net.Service<CommandDigitize>());
                Assert.Null(net.Service<ICEDigitize>());
            }
        }

        [Fact]
        public void CommandDigitizingNeedsTheNativeCommandsAndTwoOrThreeDimensions()
        {
            using (var net = new NetFixture())
            {
                var digitize = new CommandDigitize();
                // Without the native commands, both point and line end with NativeArxDlllNotFound
                // and no line. A dimension of 4 is rejected with an ArgumentException rather than
                // a status.
                Assert.Equal(MapPromptStatus.NativeArxDlllNotFound, digitize.DigitizePoint(net.Handle, "Point", "PIPE", 2).MapPromptStatus);
                LineResult line = digitize.DigitizeLineString(net.Handle, "Line", "PIPE", 2, false);
                Assert.Equal(MapPromptStatus.NativeArxDlllNotFound, line.MapPromptStatus);
                Assert.Null(line.Line);
                Assert.Throws<ArgumentException>(() => digitize.DigitizePolygon(net.Handle, "Area", "ZONE", 4, false));
            }
        }

        [Fact]
        public void AcquisitionDigitizingReadsTheGeometryOfTheEditingService()
        {
            using (var net = new NetFixture())
            using (var digitize = new ICEDigitize(net.Application))
            {
                int digitized = 0;
                digitize.FeatureDigitized += (s, e) => digitized++;
                // The point 3,4 comes back with Success and those coordinates.
                net.Answer("3,4\n");
                PointResult point = digitize.DigitizePoint(net.Handle, "Valve", "VALVE", 2);
                Assert.Equal(MapPromptStatus.Success, point.MapPromptStatus);
                Assert.Equal(new[] { 3.0, 4.0 }, new[] { point.Point.X, point.Point.Y });

                // Three corners and an empty answer end the area. The ring is closed back to its
                // start, so 0,0 appears again as the fourth point. FeatureDigitized has fired
                // twice by then, after the point and after the area.
                net.Answer("0,0\n10,0\n10,10\n\n");
                PolygonResult area = digitize.DigitizePolygon(net.Handle, "Zone", "ZONE", 2, false);
                Assert.Equal(MapPromptStatus.Success, area.MapPromptStatus);
                Assert.Equal(new[] { 0.0, 0, 10, 0, 10, 10, 0, 0 }, Coordinates(area.Polygon));
                Assert.Equal(2, digitized);

                // The end of input cancels.
                Assert.Equal(MapPromptStatus.Cancel, digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).MapPromptStatus);
            }
        }

        [Fact]
        public void AcquisitionDigitizingIsStyledByTheNamedLayerOrTheHandlersLayer()
        {
            using (var net = new NetFixture())
            using (var digitize = new ICEDigitize(net.Application))
            {
                AcMapLayer pipes = net.AddLayer("PIPE");
                // CanExecute turns true only once the stylization layer is set by name, and the
                // line digitized after that is styled by the PIPE layer.
                Assert.False(digitize.CanExecute(net.Connection, "PIPE"));
                digitize.SetStylizationLayer("PIPE");
                Assert.True(digitize.CanExecute(net.Connection, "PIPE"));
                net.Answer("1,1\n2,2\n\n");
                Assert.Equal(MapPromptStatus.Success, digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).MapPromptStatus);
                Assert.Same(pipes, digitize.StylizationLayer);

                // A handler naming the definition of a layer of the map, by an identifier of its own, styles by that layer.
                AcMapLayer valves = net.AddLayer("VALVE");
                EventHandler<DigitizeDataRequestedEventArgs> valveDefinition = (s, e) => e.LayerDefResourceID = new MgResourceIdentifier("Library://VALVE.LayerDefinition");
                digitize.DigitizeDataRequested += valveDefinition;
                digitize.DigitizePoint(net.Handle, "Valve", "VALVE", 2);
                Assert.Same(valves, digitize.StylizationLayer);
                // The handler is removed so that the next case's handler alone decides the
                // definition.
                digitize.DigitizeDataRequested -= valveDefinition;

                // A handler naming a layer definition that no layer of the map has is an error.
                digitize.DigitizeDataRequested += (s, e) => e.LayerDefResourceID = new MgResourceIdentifier("Library://NONE.LayerDefinition");
                Exception error = Assert.ThrowsAny<Exception>(() => digitize.DigitizePoint(net.Handle, "Valve", "VALVE", 2));
                // The type is checked by name, so the test needs no reference to it.
                Assert.Equal("NoMapLayerAvailableException", error.GetType().Name);
            }
        }

        [Fact]
        public void ClassicDigitizingFollowsTheKeywordsOfTheCommandLine()
        {
            using (var net = new NetFixture())
            {
                IDigitizeService digitize = net.Service<IDigitizeService>();
                // Undo drops the last point; an empty answer ends the line.
                net.Answer("0,0\n5,5\n10,0\nUndo\n\n");
                LineResult line = digitize.DigitizeLineString(net.Handle, "Pipe:\n", "PIPE", 2, false);
                // Undo dropped 10,0, so two points remain. The classic digitizer reports OK, where
                // the acquisition one reports Success.
                Assert.Equal(MapPromptStatus.OK, line.MapPromptStatus);
                Assert.Equal(new[] { 0.0, 0, 5, 5 }, Coordinates(line.Line));

                // A bulge of 1 from (10,0) to (20,0) is a half circle through (15,-5).
                net.Answer("0,0\n10,0\nBulge\n1\n20,0\n\n");
                line = digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false);
                Assert.Equal(new[] { 0.0, 0, 10, 0, 15, -5, 20, 0 }, Coordinates(line.Line));
                // A bulge is the tangent of a quarter of the included angle, so 1 gives 180
                // degrees. On the chord from 10,0 to 20,0 the arc's middle lies 5 below the
                // chord's centre 15,0. The points are tagged Start, Bulge, Arc and End in that
                // order.
                Assert.Equal(new[] { Interpretations.Start, Interpretations.Bulge, Interpretations.Arc, Interpretations.End }, line.Line.Select(p => p.Interpretation).ToArray());

                // An empty answer at either arc prompt adds no arc.
                net.Answer("0,0\n10,0\nArc\n\n\n");
                Assert.Equal(new[] { 0.0, 0, 10, 0 }, Coordinates(digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).Line));
                // Giving only the arc's first point and then empty answers also leaves the line at
                // two points.
                net.Answer("0,0\n10,0\nArc\n15,5\n\n\n");
                Assert.Equal(new[] { 0.0, 0, 10, 0 }, Coordinates(digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).Line));

                // Close ends a polygon at its start.
                net.Answer("0,0\n10,0\n10,10\nClose\n");
                // Close adds the start point again as the fourth point, so the ring has 4 points
                // and is closed.
                PolygonResult area = digitize.DigitizePolygon(net.Handle, "Zone", "ZONE", 2, false);
                Assert.Equal(MapPromptStatus.OK, area.MapPromptStatus);
                Assert.True(area.Polygon.IsClosed);
                Assert.Equal(4, area.Polygon.Count);
            }
        }

        [Fact]
        public void ClassicArcsByRadiusOrTangentToTheLastSegment()
        {
            using (var net = new NetFixture())
            {
                IDigitizeService digitize = net.Service<IDigitizeService>();
                // A radius of 5 over a chord of 10 is a half circle.
                net.Answer("0,0\n10,0\nRadius\n5\n20,0\n\n");
                // Half the chord is 5, equal to the radius, so the middle sits at 15,-5, the same
                // as with bulge 1.
                Assert.Equal(new[] { 0.0, 0, 10, 0, 15, -5, 20, 0 }, Coordinates(digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).Line));

                // Radius 0 goes on tangent to the last segment: a quarter circle about (10,10).
                net.Answer("0,0\n10,0\nRadius\n0\n20,10\n\n");
                // Tangent to the segment from 0,0 to 10,0, the arc to 20,10 has its centre at
                // 10,10 and radius 10. Its middle point, at -45 degrees, is about 17.07,2.93,
                // hence the checks of distance 10 and x > 15, y < 5.
                LinePoint middle = digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).Line[2];
                Assert.Equal(10.0, Math.Round(Math.Sqrt((middle.X - 10) * (middle.X - 10) + (middle.Y - 10) * (middle.Y - 10)), 9));
                Assert.True(middle.X > 15 && middle.Y < 5);

                // A radius shorter than half the chord gives no arc: a straight segment.
                net.Answer("0,0\n10,0\nRadius\n2\n20,0\n\n");
                // Radius 2 is shorter than 5, half the chord, so the line is just 0,0, 10,0, 20,0.
                Assert.Equal(3, digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).Line.Count);

                // An empty answer at the radius prompt adds nothing.
                net.Answer("0,0\n10,0\nRadius\n\n\n");
                Assert.Equal(new[] { 0.0, 0, 10, 0 }, Coordinates(digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).Line));
            }
        }

        [Fact]
        public void ClassicDigitizingRefusesOpenPolygonsUnknownHandlesAndRejectedPoints()
        {
            using (var net = new NetFixture())
            {
                var digitize = (ClassicDigitize)net.Service<IDigitizeService>();
                net.Answer("0,0\n10,0\n10,10\n\n");
                PolygonResult area = digitize.DigitizePolygon(net.Handle, "Zone", "ZONE", 2, false);
                // Unlike the acquisition digitizer, the classic one ends an open ring with Cancel
                // and no polygon.
                Assert.Equal(MapPromptStatus.Cancel, area.MapPromptStatus);
                Assert.Null(area.Polygon);

                // A handle other than the fixture's is refused with ConnectionHandleNotValid.
                Assert.Equal(MapPromptStatus.ConnectionHandleNotValid, digitize.DigitizeLineString(net.Handle + 1, "Pipe", "PIPE", 2, false).MapPromptStatus);

                // A handler of the picked points refuses points left of the axis: the prompt comes again.
                digitize.AfterGetPoint += (s, e) => e.Cancel = e.GetPoint.X < 0;
                net.Answer("-1,0\n1,0\n2,0\n\n");
                // -1,0 is refused and the prompt is asked again, so the line starts at 1,0.
                Assert.Equal(new[] { 1.0, 0, 2, 0 }, Coordinates(digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).Line));

                // The handler is still attached; X = 7 passes it.
                net.Answer("7,8\n");
                PointResult point = digitize.DigitizePoint(net.Handle, "Valve", "VALVE", 2);
                Assert.Equal(MapPromptStatus.OK, point.MapPromptStatus);
                Assert.Equal(8.0, point.Point.Y);
            }
        }

        [Fact]
        public void JigDigitizingDragsPointsAndArcs()
        {
            using (var net = new NetFixture())
            {
                IDigitizeService digitize = Jig(net);
                // Arc takes a through point and an end point. The three-point arc keeps 15,5 as
                // given and tags the last point ArcEnd.
                net.Answer("0,0\n10,0\nArc\n15,5\n20,0\n\n");
                LineResult line = digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false);
                Assert.Equal(MapPromptStatus.OK, line.MapPromptStatus);
                Assert.Equal(new[] { 0.0, 0, 10, 0, 15, 5, 20, 0 }, Coordinates(line.Line));
                Assert.Equal(Interpretations.ArcEnd, line.Line.EndPoint.Interpretation);

                net.Answer("0,0\n10,0\n10,10\nClose\n");
                PolygonResult area = digitize.DigitizePolygon(net.Handle, "Zone", "ZONE", 2, false);
                Assert.Equal(MapPromptStatus.OK, area.MapPromptStatus);
                Assert.True(area.Polygon.IsClosed);

                // An open ring is no polygon.
                net.Answer("0,0\n10,0\n10,10\n\n");
                // The jig returns no polygon for an open ring.
                Assert.Null(digitize.DigitizePolygon(net.Handle, "Zone", "ZONE", 2, false).Polygon);

                // An empty answer at either arc prompt adds no arc.
                net.Answer("0,0\n10,0\n10,10\nArc\n\n\n");
                // After the third point, Arc with empty answers adds nothing, and so does Arc with
                // only its through point.
                Assert.Equal(new[] { 0.0, 0, 10, 0, 10, 10 }, Coordinates(digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).Line));
                net.Answer("0,0\n10,0\n10,10\nArc\n15,5\n\n\n");
                Assert.Equal(new[] { 0.0, 0, 10, 0, 10, 10 }, Coordinates(digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false).Line));

                // Without an active drawing to lock nothing is digitized.
                CadApplication.DocumentManager.MdiActiveDocument = null;
                try
                {
                    LineResult none = digitize.DigitizeLineString(net.Handle, "Pipe", "PIPE", 2, false);
                    Assert.Equal(MapPromptStatus.Aborted, none.MapPromptStatus);
                    Assert.Null(none.Line);
                    Assert.Equal(MapPromptStatus.Aborted, digitize.DigitizePolygon(net.Handle, "Zone", "ZONE", 2, false).MapPromptStatus);
                }
                finally
                {
                    // The drawing is restored in finally, so the fixture and later code find it
                    // active again even when an assertion fails.
                    CadApplication.DocumentManager.MdiActiveDocument = net.Drawing;
                }
            }
        }
    }
}
