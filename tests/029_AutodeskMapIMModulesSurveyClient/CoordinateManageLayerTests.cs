/*
 * Tests CoordinateManageLayer against a small survey project in an in-memory SQLite database. The
 * constructor saves a project with one tachymeter station on fix point 100 and measures to new
 * points 101 and 102. Each test builds a layer over them, reads its fix, new and moveable lists,
 * moves points with its Set methods and checks both the lists and the kinds stored in the
 * database. xUnit makes a new instance for every test, so each test gets its own connection and
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer;
using Autodesk.Map.IM.Sys;
using Xunit;

namespace Tests.SurveyClient
{
    /// <summary>The coordinate editor's work (Coordinate.xaml.cs): the project's points as fix, new and moveable lists, and points moved between them.</summary>
    [Collection("Framework start")]
    public class CoordinateManageLayerTests : IDisposable
    {
        /// <summary>
        /// Each instance opens its own in-memory database, so every test starts from just the
        /// points the constructor saves.
        /// </summary>
        private readonly TBConnection connection = new TBConnection(new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite { FileName = ":memory:" });
        private readonly Application application = new Application(LocalSysConnectionManager.Instance.LocalSysConnection, new Assembly[0]);
        private readonly SurveyCalculationProject project;

        public CoordinateManageLayerTests()
        {
            // The project is saved before the station is created with its FID.
            project = SurveyCalculationProject.Create(connection);
            project.Save();
            // A station on the fix point 100, measuring to 101 (with approximate coordinates) and 102 (none yet).
            SurveyTachymeterStation station = SurveyTachymeterStation.Create(connection, project.FID);
            station.Identifier = "100";
            station.Save();
            SurveyFieldPoint stationPoint = station.FieldPoint;
            Place(stationPoint, PointCalcType.FixPoint, 1000, 2000);
            Place(Measure(station, "101"), PointCalcType.NewPoint, 1010, 2010);
            // Point 102 keeps both coordinates at double.MinValue, and it is the point
            // SetPlaniNewToFixpoint refuses in RefusesAPointWithoutCoordinates.
            Place(Measure(station, "102"), PointCalcType.NewPoint, double.MinValue, double.MinValue);
        }

        public void Dispose()
        {
            application.Dispose();
        }

        /// <summary>
        /// Adds a measure from the station to a point with this identifier and returns that
        /// measure's field point, which the caller then places and saves.
        /// </summary>
        private SurveyFieldPoint Measure(SurveySession station, string identifier)
        {
            SurveyTachymeterMeasure measure = SurveyTachymeterMeasure.Create(connection, station);
            measure.FieldPoint.Identifier = identifier;
            measure.Save();
            return measure.FieldPoint;
        }

        private static void Place(SurveyFieldPoint point, PointCalcType type, double e, double n)
        {
            point.PlaniType = type;
            point.E = e;
            point.N = n;
            point.Save();
        }

        /// <summary>
        /// Each call builds a fresh layer that reads the project again from the connection, which
        /// lets a test check what a move stored.
        /// </summary>
        private CoordinateManageLayer Layer()
        {
            return new CoordinateManageLayer(connection, project, application.Documents, false);
        }

        private static string[] Identifiers(IEnumerable<SurveyFieldPoint> points)
        {
            // Sorted so that the comparisons don't depend on list order.
            return points.Select(p => p.Identifier).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void Lists_SortTheProjectsPointsByKind()
        {
            CoordinateManageLayer layer = Layer();

            Assert.Equal(new[] { "100" }, Identifiers(layer.PlanimetryFixPoints));
            Assert.Equal(new[] { "101", "102" }, Identifiers(layer.PlanimetryNewPoints));
            Assert.Empty(layer.PlanimetryMovePoints);
        }

        [Fact]
        public void SetPlaniNewToFixpoint_MovesThePointAndStoresItsKind()
        {
            CoordinateManageLayer layer = Layer();
            // The editor shows both lists (tabs) before a point is moved.
            Assert.Single(layer.PlanimetryFixPoints);
            SurveyFieldPoint point = layer.PlanimetryNewPoints.Single(p => p.Identifier == "101");

            layer.SetPlaniNewToFixpoint(new List<SurveyFieldPoint> { point });

            // Point 101 leaves the new list for the fix list, and reloading it by FID shows that
            // the new kind was saved.
            Assert.Equal(new[] { "100", "101" }, Identifiers(layer.PlanimetryFixPoints));
            Assert.Equal(new[] { "102" }, Identifiers(layer.PlanimetryNewPoints));
            Assert.Equal(PointCalcType.FixPoint, new SurveyFieldPoint(connection, point.FID).PlaniType);
            // A new layer reads the same from the project.
            Assert.Equal(new[] { "100", "101" }, Identifiers(Layer().PlanimetryFixPoints));
        }

        [Fact]
        public void SetPlaniNewToFixpoint_BeforeTheFixListIsShownListsThePointOnce()
        {
            CoordinateManageLayer layer = Layer();
            SurveyFieldPoint point = layer.PlanimetryNewPoints.Single(p => p.Identifier == "101");

            layer.SetPlaniNewToFixpoint(new List<SurveyFieldPoint> { point });

            // Here the fix list is first read after the move and still holds 101 only once.
            Assert.Equal(new[] { "100", "101" }, Identifiers(layer.PlanimetryFixPoints));
        }

        [Fact]
        public void SetPlaniNewToFixpoint_RefusesAPointWithoutCoordinates()
        {
            CoordinateManageLayer layer = Layer();
            SurveyFieldPoint point = layer.PlanimetryNewPoints.Single(p => p.Identifier == "102");

            // The exception carries the refused point object itself, and both the lists and the
            // stored kind stay as they were.
            var error = Assert.Throws<FieldPointNotFixCompatibleException>(() => layer.SetPlaniNewToFixpoint(new List<SurveyFieldPoint> { point }));

            Assert.Same(point, Assert.Single(error.FieldPoints));
            Assert.Equal(new[] { "101", "102" }, Identifiers(layer.PlanimetryNewPoints));
            Assert.Equal(PointCalcType.NewPoint, new SurveyFieldPoint(connection, point.FID).PlaniType);
        }

        [Fact]
        public void SetPlaniNewToMovepoint_GivesThePointAMoveableMeasure()
        {
            CoordinateManageLayer layer = Layer();
            SurveyFieldPoint point = layer.PlanimetryNewPoints.Single(p => p.Identifier == "101");

            layer.SetPlaniNewToMovepoint(new List<SurveyFieldPoint> { point });

            Assert.Equal(new[] { "102" }, Identifiers(layer.PlanimetryNewPoints));
            // The point leaves the new list and gets one moveable measure for planimetry that
            // refers to its FID and copies its easting of 1010.
            SurveyMoveableFixpointMeasure measure = Assert.Single(layer.PlanimetryMovePoints);
            Assert.Equal(point.FID, measure.FieldPointFID);
            Assert.True(measure.Planimetry);
            Assert.Equal(1010, measure.E);
        }

        [Fact]
        public void SetPlaniFixToNewpoint_MakesTheStationPointNew()
        {
            CoordinateManageLayer layer = Layer();
            SurveyFieldPoint point = layer.PlanimetryFixPoints.Single();

            // The station's point 100 becomes a new point, which empties the fix list.
            layer.SetPlaniFixToNewpoint(new List<SurveyFieldPoint> { point });

            Assert.Empty(layer.PlanimetryFixPoints);
            Assert.Equal(new[] { "100", "101", "102" }, Identifiers(layer.PlanimetryNewPoints));
        }
    }
}
