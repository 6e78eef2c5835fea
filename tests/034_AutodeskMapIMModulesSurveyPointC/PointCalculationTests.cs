/*
 * These tests run a point-calculation project's validation, approximation and compensation on
 * networks from NetworkBuilder. ValidateStrict throws on bad input and records messages on the
 * project. Approximate and Compensate both validate again before they work. Approximate fills in
 * approximate coordinates and station orientations from the observations. Compensate(true) adjusts
 * positions and Compensate(false) adjusts heights, and each result is kept in ResultCompensations
 * until the next Approximate clears it. The checks compare computed values with the true
 * coordinates the network was built from.
 */
using System;
using System.Linq;
using Autodesk.Map.IM.Modules.Survey.PointCalculation;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
using Xunit;

namespace Tests.PointCalculation
{
    public class PointCalculationTests
    {
        [Fact]
        public void ValidateStrictRejectsAMeasureWithoutStandardDeviation()
        {
            NetworkBuilder network = NetworkBuilder.TerrestrialNetwork(out _, out _);
            DatSession session = network.Project.SessionCollection.Cast<DatSession>().First();
            // This adds an extra direction, under group 99, to the first session. The builder
            // always wraps the standard deviation in DoubleUnitData, so the next line replaces it
            // with Empty.
            DatMeasure measure = network.Measure(session, DatTypeMeasure.Direction_Angle, network.Project.GetCoordinate(1), network.Project.GetCoordinate(3), 1.0, double.NaN, NetworkBuilder.Radian, 99);
            measure.Observation.StdValue = DoubleUnitData.Empty;

            Assert.Throws<InvalidDataValidationException>(() => network.Project.ValidateStrict());
            // Exactly one error is recorded, and it names the faulty measure by its id.
            CalculationMessage error = Assert.Single(network.Project.Messages, m => m.Level == MessageLevel.Error);
            Assert.Contains(error.Elements, e => e.Key == measure.ID && e.Value == ElementType.Measure);
            // The input is still invalid, so the calculations validate again and refuse it.
            Assert.Throws<InvalidDataValidationException>(() => network.Project.Approximate(Determinations.PlanimetryWithoutDistanceReduction));
            Assert.Throws<InvalidDataValidationException>(() => network.Project.Compensate(true));
        }

        [Fact]
        public void ValidationDropsEmptySessionsAndNeedsAKnownReductionSystem()
        {
            NetworkBuilder network = NetworkBuilder.TerrestrialNetwork(out _, out _);
            // A levelling session with no measures is dropped during validation: two sessions
            // remain, and a notice names session 103.
            network.Session(103, DatTypeSession.Level);

            network.Project.ValidateStrict();
            Assert.Equal(2, network.Project.SessionCollection.Count);
            Assert.Contains(network.Project.Messages, m => m.Level == MessageLevel.Notice && m.Elements.Any(e => e.Key == 103));

            network = NetworkBuilder.TerrestrialNetwork(out _, out _);
            network.Project.Parameters.ReductionSystemID = "NO-SUCH-SYSTEM";
            // An unknown reduction system id is refused outright with NoReductionSystemException.
            Assert.Throws<NoReductionSystemException>(() => network.Project.ValidateStrict());
        }

        [Fact]
        public void ApproximateGivesPolarPointsFromOrientedStations()
        {
            NetworkBuilder network = NetworkBuilder.TerrestrialNetwork(out DatCoordinate p1, out DatCoordinate p2);

            network.Project.Approximate(Determinations.PlanimetryWithoutDistanceReduction);

            // P1 is recovered to 2 decimals despite its 2 mm distance offset. Along the 128 m line
            // that offset shifts it by only about 1.6 mm east and 1.3 mm north.
            Assert.Equal(2600100, p1.EastingApproximation, 2);
            Assert.Equal(1200080, p1.NorthingApproximation, 2);
            Assert.Equal(2600150, p2.EastingApproximation, 2);
            Assert.Equal(1200150, p2.NorthingApproximation, 2);
            Assert.Contains(p1, network.Project.ApproximatedCoordinates);
            DatSession atA = network.Project.SessionCollection.Cast<DatSession>().First();
            // The recovered orientation of station A is the 0.4 used to build its directions.
            Assert.Equal(0.4, atA.ApproximateOrientation, 4);
        }

        [Fact]
        public void ApproximateRefusesAReductionTheParametersDoNotAllow()
        {
            NetworkBuilder network = NetworkBuilder.TerrestrialNetwork(out _, out _);

            // The builder never sets ReduceDistance, unlike the last test, so asking for a reduced
            // determination is refused.
            Assert.Throws<InvalidOperationException>(() => network.Project.Approximate(Determinations.PlanimetryWithDistanceReduction));
        }

        [Fact]
        public void CompensateAdjustsPositionsWithStatistics()
        {
            NetworkBuilder network = NetworkBuilder.TerrestrialNetwork(out DatCoordinate p1, out DatCoordinate p2);
            network.Project.Approximate(Determinations.PlanimetryWithoutDistanceReduction);

            ResCompensation result = network.Project.Compensate(true);

            // The 12 measures are four directions and two distances per station. The 6 unknowns
            // are the east and north of P1 and P2 plus the orientations of the two stations.
            Assert.Equal(12, result.MeasureCount);
            Assert.Equal(6, result.UnknownCount);
            Assert.InRange(result.CompensatedS0Value, 0.01, 10);
            Assert.InRange(result.Chi2Test, 0, 1);
            ResCoordinate r1 = result.ResultCoordinates.Single(c => c.ID == 11);
            Assert.Equal(2600100, r1.EastingCompensation, 2);
            Assert.Equal(1200080, r1.NorthingCompensation, 2);
            // EMA must be positive but below 1 cm, and never smaller than EMB.
            Assert.InRange(r1.EMA, 1e-5, 0.01);
            Assert.True(r1.EMA >= r1.EMB);
            Assert.Equal(12, result.ResultMeasures.Count);
            Assert.All(result.ResultMeasures, m => Assert.InRange(m.ZI, 0, 1));
            Assert.Equal(2, result.ResultSessions.Count);
            Assert.Equal(0.4, result.ResultSessions.Single(s => s.ID == 101).Orientation, 4);
            // The returned result is the same object the project stores, and it is the only one
            // there.
            Assert.Same(result, network.Project.ResultCompensations.Single());
        }

        [Fact]
        public void ApproximateFollowsACompensationRunWithoutOne()
        {
            NetworkBuilder network = NetworkBuilder.TerrestrialNetwork(out DatCoordinate p1, out _);
            // Without an approximation first, Compensate records a warning instead of throwing.
            network.Project.Compensate(true);
            Assert.Contains(network.Project.Messages, m => m.Level == MessageLevel.Warning);

            network.Project.Approximate(Determinations.PlanimetryWithoutDistanceReduction);
            // A later Approximate empties the stored results and still gives P1.
            Assert.Empty(network.Project.ResultCompensations);
            Assert.Equal(2600100, p1.EastingApproximation, 2);
        }

        [Fact]
        public void CompensateWithTooFewObservationsFails()
        {
            var network = new NetworkBuilder();
            DatCoordinate a = network.Point(1, 2600000, 1200000, 500, true);
            DatCoordinate b = network.Point(2, 2600200, 1200000, 500, true);
            DatCoordinate p = network.Point(11, 2600100, 1200080, 500, false);
            DatSession atA = network.Session(101, DatTypeSession.Terrestrial);
            network.Pointing(atA, a, b, 0.4, false);
            network.Measure(atA, DatTypeMeasure.Horizontal_Distance, a, p, NetworkBuilder.Distance(a, p), 0.003, NetworkBuilder.Meter, 50);
            // With one direction A→B and one distance A→P, P cannot be determined, so the
            // compensation throws and leaves a warning.
            p.IsBasePoint = true;

            Assert.Throws<CompensationException>(() => network.Project.Compensate(true));
            Assert.Contains(network.Project.Messages, m => m.Level == MessageLevel.Warning);
        }

        [Fact]
        public void LevellingLineIsApproximatedAndAdjustedInHeight()
        {
            var network = new NetworkBuilder();
            DatCoordinate a = network.Point(1, 2600000, 1200000, 400.000, true);
            DatCoordinate p1 = network.Point(11, 2600100, 1200000, double.NaN, false);
            DatCoordinate p2 = network.Point(12, 2600200, 1200000, double.NaN, false);
            DatSession line = network.Session(201, DatTypeSession.Level);
            network.Measure(line, DatTypeMeasure.Height_Difference, a, p1, 1.234, 0.001, NetworkBuilder.Meter, 1);
            network.Measure(line, DatTypeMeasure.Height_Difference, p1, p2, 0.500, 0.001, NetworkBuilder.Meter, 2);
            // The loop closure is 1.234 + 0.500 − 1.731 = +0.003.
            network.Measure(line, DatTypeMeasure.Height_Difference, p2, a, -1.731, 0.001, NetworkBuilder.Meter, 3);

            network.Project.Approximate(Determinations.AltimetryWithoutDistanceReduction);
            // Compensate(false) adjusts heights, which is why IsHorizontal is false.
            ResCompensation result = network.Project.Compensate(false);

            Assert.False(result.IsHorizontal);
            // The three differences determine two unknown heights.
            Assert.Equal(3, result.MeasureCountForAlt);
            Assert.Equal(2, result.UnknownCountForAlt);
            // The closure of +3 mm is spread evenly over the three equal-weight differences.
            Assert.Equal(401.233, result.ResultCoordinates.Single(c => c.ID == 11).HeightCompensation, 4);
            // Each difference gets a −1 mm residual: 400 + 1.233 = 401.233, then 401.233 + 0.499 =
            // 401.732.
            Assert.Equal(401.732, result.ResultCoordinates.Single(c => c.ID == 12).HeightCompensation, 4);
            Assert.All(result.ResultMeasures, m => Assert.Equal(-0.001, m.VI, 4));
        }
        [Fact]
        public void PositionsAndHeightsWithReductionCanBeCalculatedAgain()
        {
            var network = new NetworkBuilder();
            // Distance reduction must be allowed before a reduced determination can be asked for.
            network.Project.Parameters.ReduceDistance = true;
            DatCoordinate a = network.Point(1, 2600000, 1200000, 500.0, true);
            DatCoordinate b = network.Point(2, 2600200, 1200000, 502.0, true);
            DatCoordinate c = network.Point(3, 2600000, 1200200, 498.0, true);
            DatCoordinate p1 = network.Point(11, 2600100, 1200080, 501.0, false);
            DatCoordinate p2 = network.Point(12, 2600150, 1200150, 503.0, false);
            foreach (var setup in new[] { new { Id = 101L, Station = a, Orientation = 0.4 }, new { Id = 102L, Station = b, Orientation = 2.0 } })
            {
                DatSession session = network.Session(setup.Id, DatTypeSession.Terrestrial);
                foreach (DatCoordinate target in new[] { a, b, c, p1, p2 }.Where(t => t != setup.Station))
                {
                    // Each target gets its own group, for example station 101 and target 2 give
                    // 10102, holding a direction, a slope distance and a vertical angle.
                    long group = setup.Id * 100 + target.ID;
                    double direction = NetworkBuilder.Bearing(setup.Station, target) - setup.Orientation;
                    direction -= Math.Floor(direction / (2 * Math.PI)) * 2 * Math.PI;
                    network.Measure(session, DatTypeMeasure.Direction_Angle, setup.Station, target, direction, 5e-6, NetworkBuilder.Radian, group);
                    double horizontal = NetworkBuilder.Distance(setup.Station, target);
                    double elevation = Math.Atan((target.Height - setup.Station.Height) / horizontal);
                    // The slope distance is the horizontal distance over the cosine of the
                    // elevation. For A→B, the rise of 2 over 200 gives atan(0.01) ≈ 0.0099997, so
                    // the slope is about 200.01.
                    network.Measure(session, DatTypeMeasure.Slope_Distance, setup.Station, target, horizontal / Math.Cos(elevation), 0.003, NetworkBuilder.Meter, group);
                    network.Measure(session, DatTypeMeasure.Vertical_Angle, setup.Station, target, elevation, 1e-5, NetworkBuilder.Radian, group);
                }
            }
            p1.Easting = p1.Northing = p1.Height = double.NaN;
            p2.Easting = p2.Northing = p2.Height = double.NaN;

            network.Project.Approximate(Determinations.PlanimetryAltimetryWithDistanceReduction);
            ResCompensation positions = network.Project.Compensate(true);
            // A position run and a height run can follow the same approximation, one after the
            // other.
            ResCompensation heights = network.Project.Compensate(false);
            // Approximating again clears both stored results, which the last assertion checks.
            network.Project.Approximate(Determinations.PlanimetryAltimetryWithDistanceReduction);

            // Reduced to sea level and the projection, the distances shrink by about 80 ppm; the
            // adjusted positions keep their shape within a few centimeters.
            Assert.Equal(2600100, positions.ResultCoordinates.Single(r => r.ID == 11).EastingCompensation, 0);
            Assert.Equal(501.0, heights.ResultCoordinates.Single(r => r.ID == 11).HeightCompensation, 2);
            Assert.Equal(503.0, heights.ResultCoordinates.Single(r => r.ID == 12).HeightCompensation, 2);
            Assert.Empty(network.Project.ResultCompensations);
        }
    }
}
